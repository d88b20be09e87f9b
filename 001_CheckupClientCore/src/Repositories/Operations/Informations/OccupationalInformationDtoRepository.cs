/*
 * Occupational information per visit, through the inherited calls only: GET and DELETE
 * checkup/id/{visitId}/occupationalinformation, and POST checkup/occupationalinformation to insert
 * or update.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Informations
{
    public class OccupationalInformationDtoRepository : ChildDtoRepository<OccupationalInformationDto>
    {
        protected override string API_PATH { get; } = "occupationalinformation";

        public OccupationalInformationDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
