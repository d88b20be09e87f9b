/*
 * Binds the shared visit-child endpoints to LabHolder under the Lab route segment, exchanging
 * LabHolderDto with clients; it adds nothing to the base.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Lab;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations
{
    public class LabController : 
        CheckUpChildrenControllerBase<LabHolder, LabHolderDto>
    {
        public LabController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
