/*
 * Binds the shared visit-child endpoints to IshiharaData under the Ishihara route segment,
 * exchanging IshiharaDataDto with clients; every action comes from the base.
 */
using Checkup.Core.Dtos.Operations.Vision;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations.Vision
{
    public class IshiharaController : CheckUpChildrenControllerBase<
        IshiharaData, IshiharaDataDto>
    {
        public IshiharaController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
