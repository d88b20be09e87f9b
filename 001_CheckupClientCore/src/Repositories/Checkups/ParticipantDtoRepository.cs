/*
 * Participants use only the inherited Guid routes, such as GET participant/{id}, and POST
 * participant to insert or update.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos.Checkups;

namespace Checkup.Client.Core.Repositories.Checkups
{
    public class ParticipantDtoRepository : GuidDtoRepository<ParticipantDto>
    {
        protected override string API_PATH { get; } = "participant";

        public ParticipantDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
