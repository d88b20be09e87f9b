/*
 * Binds the shared visit-child endpoints to PhysicalExamination, so
 * api/checkup/id/{checkUpId}/PhysicalExamination and api/checkup/PhysicalExamination read, save
 * and delete that record as PhysicalExaminationDto.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations.Informations
{
    public class PhysicalExaminationController :
        CheckUpChildrenControllerBase<PhysicalExamination, PhysicalExaminationDto>
    {
        public PhysicalExaminationController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
