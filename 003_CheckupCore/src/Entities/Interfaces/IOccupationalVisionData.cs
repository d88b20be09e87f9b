/*
 * Declares the occupational vision result set without Id or VisitId. Each member carries an
 * explicit public modifier, which interface members already have by default, so the meaning is
 * unchanged.
 */
using Checkup.Core.Entities;
using Checkup.Core.Models.Operations.Vision;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IOccupationalVisionData
    {
        public string Conclusion { get; set; }
        public string Suggestion { get; set; }

        public FusionImage Fusion { get; set; }
        public JobClassification JobClassification { get; set; }

        /// <summary>
        /// Far and near acuity are each held as strings, with one Bionocular, one left and one
        /// right value.
        /// </summary>
        public string Far_BionocularVisualAcuity { get; set; }
        public string Far_LeftVisualAcuity { get; set; }
        public string Far_RightVisualAcuity { get; set; }

        public string Near_BionocularVisualAcuity { get; set; }
        public string Near_LeftVisualAcuity { get; set; }
        public string Near_RightVisualAcuity { get; set; }

        public int DepthPerception { get; set; }

        /// <summary>
        /// Twelve colour-vision flags in two sets of six, suffixed _1 and _2; an implementer must
        /// declare all twelve.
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
        /// Phoria and visual field are doubles, so they accept fractional values.
        /// </summary>
        public double HorizontalPhoria { get; set; }
        public double VerticalPhoria { get; set; }

        public double LeftVisualField { get; set; }
        public double RightVisualField { get; set; }
    }
}
