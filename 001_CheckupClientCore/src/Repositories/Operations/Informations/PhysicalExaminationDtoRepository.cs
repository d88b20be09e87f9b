/*
 * Physical examination per visit, through the inherited calls only:
 * checkup/id/{visitId}/physicalexamination to read or delete, and checkup/physicalexamination to
 * save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Informations
{
    public class PhysicalExaminationDtoRepository : ChildDtoRepository<PhysicalExaminationDto>
    {
        protected override string API_PATH { get; } = "physicalexamination";

        public PhysicalExaminationDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
