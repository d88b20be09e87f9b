/*
 * Binds the shared visit-child endpoints to VisualAcuityData under the VisualAcuity route segment,
 * exchanging VisualAcuityDataDto; every action comes from the base.
 */
using Checkup.Core.Dtos.Operations.Vision;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations.Vision
{
    public class VisualAcuityController : CheckUpChildrenControllerBase<
        VisualAcuityData, VisualAcuityDataDto>
    {
        public VisualAcuityController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
