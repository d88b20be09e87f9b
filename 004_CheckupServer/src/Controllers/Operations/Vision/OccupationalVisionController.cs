/*
 * Binds the shared visit-child endpoints to OccupationalVisionData under the OccupationalVision
 * route segment, exchanging OccupationalVisionDataDto; every action comes from the base.
 */
using Checkup.Core.Dtos.Operations.Vision;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations.Vision
{
    public class OccupationalVisionController : CheckUpChildrenControllerBase<
            OccupationalVisionData, OccupationalVisionDataDto>
    {
        public OccupationalVisionController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
