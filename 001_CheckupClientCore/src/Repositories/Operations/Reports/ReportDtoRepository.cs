/*
 * The combined report per visit, through the inherited routes: checkup/id/{visitId}/report to read
 * or delete, and checkup/report to save.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories.Operations.Reports
{
    public class ReportDtoRepository : ChildDtoRepository<CombinedReportDto>
    {
        protected override string API_PATH { get; } = "report";

        public ReportDtoRepository(NetworkClient http) : base(http)
        {
        }
    }
}
