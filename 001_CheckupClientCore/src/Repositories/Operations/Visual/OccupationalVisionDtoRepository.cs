/*
 * Occupational vision data per visit, through the inherited routes:
 * checkup/id/{visitId}/occupationalvision to read or delete, and checkup/occupationalvision to
 * save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos.Operations.Vision;

namespace Checkup.Client.Core.Repositories.Operations.Visual
{
    public class OccupationalVisionDtoRepository : ChildDtoRepository<OccupationalVisionDataDto>
    {
        protected override string API_PATH { get; } = "occupationalvision";

        public OccupationalVisionDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
