/*
 * Visual acuity data per visit, through the inherited routes: checkup/id/{visitId}/visualacuity to
 * read or delete, and checkup/visualacuity to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos.Operations.Vision;

namespace Checkup.Client.Core.Repositories.Operations.Visual
{
    public class VisualAcuityDtoRepository : ChildDtoRepository<VisualAcuityDataDto>
    {
        protected override string API_PATH { get; } = "visualacuity";

        public VisualAcuityDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
