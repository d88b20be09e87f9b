/*
 * Ishihara colour test data per visit, through the inherited routes: checkup/id/{visitId}/ishihara
 * to read or delete, and checkup/ishihara to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos.Operations.Vision;

namespace Checkup.Client.Core.Repositories.Operations.Visual
{
    public class IshiharaDtoRepository : ChildDtoRepository<IshiharaDataDto>
    {
        protected override string API_PATH { get; } = "ishihara";

        public IshiharaDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
