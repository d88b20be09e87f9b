/*
 * Binds the shared visit-child endpoints to SpirometryData under the Spirometry route segment,
 * exchanging SpirometryDataDto; every action comes from the base.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations
{
    public class SpirometryController :
        CheckUpChildrenControllerBase<SpirometryData, SpirometryDataDto>
    {
        public SpirometryController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
