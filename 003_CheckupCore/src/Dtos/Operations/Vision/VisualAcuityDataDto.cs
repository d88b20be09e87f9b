/*
 * Holds two rounds of acuity readings for a visit, each with both-eye, left and right values as
 * strings and a VisualApparatus per reading, plus a conclusion and a suggestion.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations.Vision;

namespace Checkup.Core.Dtos.Operations.Vision
{
    public class VisualAcuityDataDto : IEntity<int>, IVisitChildEntity, IVisualAcuityData
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }

        public string Test1_BothEye { get; set; }
        public string Test1_LeftEye { get; set; }
        public string Test1_RightEye { get; set; }
        /// <summary>
        /// Each apparatus value pairs with the reading of the same test and eye by name, for
        /// example Test1_LeftEyeApparatus with Test1_LeftEye; no code enforces this pairing.
        /// </summary>
        public VisualApparatus Test1_BothEyeApparatus { get; set; }
        public VisualApparatus Test1_LeftEyeApparatus { get; set; }
        public VisualApparatus Test1_RightEyeApparatus { get; set; }

        public string Test2_BothEye { get; set; }
        public string Test2_LeftEye { get; set; }
        public string Test2_RightEye { get; set; }
        public VisualApparatus Test2_BothEyeApparatus { get; set; }
        public VisualApparatus Test2_LeftEyeApparatus { get; set; }
        public VisualApparatus Test2_RightEyeApparatus { get; set; }

        public string Conclusion { get; set; }
        public string Suggestion { get; set; }
    }
}
