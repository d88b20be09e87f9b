/*
 * Holds one visit's occupational vision results, keyed by an int Id and linked through VisitId. It
 * mixes strings for acuity readings, an int DepthPerception, twelve bools and four doubles. Fusion
 * and JobClassification come from the Models namespace rather than from Entities.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Models.Operations.Vision;

namespace Checkup.Core.Dtos.Operations.Vision
{
    public class OccupationalVisionDataDto : IEntity<int>, IVisitChildEntity, IOccupationalVisionData
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }

        public string Conclusion { get; set; }
        public string Suggestion { get; set; }

        public FusionImage Fusion { get; set; }
        public JobClassification JobClassification { get; set; }

        /// <summary>
        /// Acuity values are free strings, so any notation is accepted, and they default to null.
        /// </summary>
        public string Far_BionocularVisualAcuity { get; set; }
        public string Far_LeftVisualAcuity { get; set; }
        public string Far_RightVisualAcuity { get; set; }

        public string Near_BionocularVisualAcuity { get; set; }
        public string Near_LeftVisualAcuity { get; set; }
        public string Near_RightVisualAcuity { get; set; }

        public int DepthPerception { get; set; }

        /// <summary>
        /// Two sets of six flags, suffixed _1 and _2. Each defaults to false, so an unanswered
        /// image reads the same as a false answer.
        /// </summary>
        public bool ColorVision_Image1_1 { get; set; }
        public bool ColorVision_Image2_1 { get; set; }
        public bool ColorVision_Image3_1 { get; set; }
        public bool ColorVision_Image4_1 { get; set; }
        public bool ColorVision_Image5_1 { get; set; }
        public bool ColorVision_Image6_1 { get; set; }

        public bool ColorVision_Image1_2 { get; set; }
        public bool ColorVision_Image2_2 { get; set; }
        public bool ColorVision_Image3_2 { get; set; }
        public bool ColorVision_Image4_2 { get; set; }
        public bool ColorVision_Image5_2 { get; set; }
        public bool ColorVision_Image6_2 { get; set; }

        /// <summary>
        /// The phoria and visual field values default to 0, the same as a recorded 0.
        /// </summary>
        public double HorizontalPhoria { get; set; }
        public double VerticalPhoria { get; set; }

        public double LeftVisualField { get; set; }
        public double RightVisualField { get; set; }
    }
}
