/*
 * Binds the shared visit-child endpoints to SelectedTaskData under the Task route segment,
 * exchanging SelectedTaskDataDto with clients; it adds no behavior of its own.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations
{
    public class TaskController : 
        CheckUpChildrenControllerBase<SelectedTaskData, SelectedTaskDataDto>
    {
        public TaskController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
