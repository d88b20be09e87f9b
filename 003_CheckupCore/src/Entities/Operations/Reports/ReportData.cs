#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI.Fody.Helpers;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Reports
{
    /// <summary>
    /// Final conclusion of a visit, and the confined space and height report kept as JSON.
    /// </summary>
    public class ReportData : IntVisitChildReactiveEntity, IReportData, IConfinedSpaceAndHeightReportData
    {
        [DataMember, Reactive] public string FinalConclusion { get; set; }

        [DataMember, Reactive] public string FinalSuggestion { get; set; }

        [DataMember, Reactive] public byte[] ConfinedSpaceAndHeightReportJSON { get; set; }

        /// <summary>
        /// The report read from ConfinedSpaceAndHeightReportJSON by the client; not stored.
        /// </summary>
        [NotMapped]
        public ConfinedSpaceAndHeightReportData ConfinedSpaceAndHeightReport { get; set; }
    }
}
