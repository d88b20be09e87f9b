/*
 * Binds the shared visit-child endpoints to ReportData under the Report route segment; clients
 * send and receive CombinedReportDto, which Mapster maps to and from ReportData.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;

namespace Checkup.Server.Controllers.Operations
{
    public class ReportController :
        CheckUpChildrenControllerBase<ReportData, CombinedReportDto>
    {
        public ReportController(IVisitChildEntityAdapterFactory factory) : base(factory)
        {
        }
    }
}
