/*
 * Declares the final conclusion and suggestion strings for a report.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface IReportData
    {
        string FinalConclusion { get; set; }
        string FinalSuggestion { get; set; }
    }
}
