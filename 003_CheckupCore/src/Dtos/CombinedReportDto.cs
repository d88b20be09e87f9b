/*
 * Holds a visit's final conclusion and suggestion plus a JSON report kept as raw bytes, keyed by
 * an int Id and linked through VisitId.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class CombinedReportDto : IEntity<int>, IVisitChildEntity, IReportData, IConfinedSpaceAndHeightReportData
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        public string FinalConclusion { get; set; }
        public string FinalSuggestion { get; set; }

        /// <summary>
        /// The bytes are kept as given; this type neither parses them nor fixes an encoding.
        /// </summary>
        public byte[] ConfinedSpaceAndHeightReportJSON { get; set; }
    }
}
