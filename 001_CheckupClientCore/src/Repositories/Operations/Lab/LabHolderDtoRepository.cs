/*
 * Lab results per visit, through the inherited routes: checkup/id/{visitId}/lab to read or delete,
 * and checkup/lab to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Lab
{
    public class LabHolderDtoRepository : ChildDtoRepository<LabHolderDto>
    {
        protected override string API_PATH { get; } = "lab";

        public LabHolderDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
