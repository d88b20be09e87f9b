/*
 * Personal information per visit, through the inherited calls only:
 * checkup/id/{visitId}/personalinformation to read or delete, and checkup/personalinformation to
 * save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Informations
{
    public class PersonalInformationDtoRepository : ChildDtoRepository<PersonalInformationDto>
    {
        protected override string API_PATH { get; } = "personalinformation";

        public PersonalInformationDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
