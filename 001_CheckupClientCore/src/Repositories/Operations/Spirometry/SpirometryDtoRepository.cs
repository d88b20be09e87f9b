/*
 * Spirometry data per visit, through the inherited routes: checkup/id/{visitId}/spirometry to read
 * or delete, and checkup/spirometry to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Spirometry
{
    public class SpirometryDtoRepository : ChildDtoRepository<SpirometryDataDto>
    {
        protected override string API_PATH { get; } = "spirometry";

        public SpirometryDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
