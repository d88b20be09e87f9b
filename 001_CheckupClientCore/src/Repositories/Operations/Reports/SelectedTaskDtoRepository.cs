/*
 * Selected tasks per visit, through the inherited routes: checkup/id/{visitId}/task to read or
 * delete, and checkup/task to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Reports
{
    public class SelectedTaskDtoRepository : ChildDtoRepository<SelectedTaskDataDto>
    {
        protected override string API_PATH { get; } = "task";

        public SelectedTaskDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
