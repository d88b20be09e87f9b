/*
 * Binds the shared visit-child endpoints to OccupationalInformation, so
 * api/checkup/id/{checkUpId}/OccupationalInformation and api/checkup/OccupationalInformation read,
 * save and delete that record as OccupationalInformationDto.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations.Informations
{
    public class OccupationalInformationController :
        CheckUpChildrenControllerBase<OccupationalInformation, OccupationalInformationDto>
    {
        public OccupationalInformationController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
