/*
 * Records one visit's occupational vision screening as a serializable entity. Every property is
 * woven by ReactiveUI.Fody to raise change notifications. The data covers far and near acuity for
 * each eye and for both eyes, fusion, depth perception, twelve colour-vision answers, phorias,
 * visual fields, job classification and free-text conclusion and suggestion. Interpret hands the
 * whole entity to OccupationalVisionResult, which takes its values at the moment it is created.
 * The constructor sets the starting form state that the result sees when nothing has been edited.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Models.Operations.Vision;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Vision
{
    public class OccupationalVisionData : IntVisitChildReactiveEntity, IOccupationalVisionData
    {
        #region Properties

        [DataMember]
        [Reactive] public string Conclusion { get; set; }

        [DataMember]
        [Reactive] public string Suggestion { get; set; }

        [DataMember]
        [Reactive] public FusionImage Fusion { get; set; }

        [DataMember]
        [Reactive] public JobClassification JobClassification { get; set; }

        /// <summary>
        /// The acuity readings are kept as strings rather than numbers, so any text entered is
        /// stored as it is.
        /// </summary>
        [DataMember]
        [Reactive] public string Far_BionocularVisualAcuity { get; set; }

        [DataMember]
        [Reactive] public string Far_LeftVisualAcuity { get; set; }

        [DataMember]
        [Reactive] public string Far_RightVisualAcuity { get; set; }

        [DataMember]
        [Reactive] public string Near_BionocularVisualAcuity { get; set; }

        [DataMember]
        [Reactive] public string Near_LeftVisualAcuity { get; set; }

        [DataMember]
        [Reactive] public string Near_RightVisualAcuity { get; set; }

        /// <summary>
        /// This has no explicit default in the constructor, so it starts at 0.
        /// </summary>
        [DataMember]
        [Reactive] public int DepthPerception { get; set; }

        /// <summary>
        /// The twelve flags form two series of six, told apart by the _1 and _2 suffix. All of them
        /// start true.
        /// </summary>
        [DataMember]
        [Reactive] public bool ColorVision_Image1_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image2_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image3_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image4_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image5_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image6_1 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image1_2 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image2_2 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image3_2 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image4_2 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image5_2 { get; set; }

        [DataMember]
        [Reactive] public bool ColorVision_Image6_2 { get; set; }

        /// <summary>
        /// Both phoria values have no explicit default and start at 0.0.
        /// </summary>
        [DataMember]
        [Reactive] public double HorizontalPhoria { get; set; }

        [DataMember]
        [Reactive] public double VerticalPhoria { get; set; }

        [DataMember]
        [Reactive] public double LeftVisualField { get; set; }

        [DataMember]
        [Reactive] public double RightVisualField { get; set; }

        #endregion Properties

        #region Methods

        public OccupationalVisionResult Interpret()
        {
            // The result gets a reference to this entity rather than a list of values. Compare
            // this with the spirometry entity, which passes values one by one.
            return new OccupationalVisionResult(this);
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// The defaults set here are what a new record holds, and so what Interpret sees if nothing
        /// is edited afterwards.
        /// </summary>
        public OccupationalVisionData()
        {
            Conclusion = string.Empty;
            Suggestion = string.Empty;

            Fusion = FusionImage.FourDots;
            JobClassification = JobClassification.Unspecific;

            Far_BionocularVisualAcuity = string.Empty;
            Far_LeftVisualAcuity = string.Empty;
            Far_RightVisualAcuity = string.Empty;
            Near_BionocularVisualAcuity = string.Empty;
            Near_LeftVisualAcuity = string.Empty;
            Near_RightVisualAcuity = string.Empty;

            // Every colour-vision answer starts true, so only the images the user changes become
            // false.
            ColorVision_Image1_1 = true;
            ColorVision_Image2_1 = true;
            ColorVision_Image3_1 = true;
            ColorVision_Image4_1 = true;
            ColorVision_Image5_1 = true;
            ColorVision_Image6_1 = true;
            ColorVision_Image1_2 = true;
            ColorVision_Image2_2 = true;
            ColorVision_Image3_2 = true;
            ColorVision_Image4_2 = true;
            ColorVision_Image5_2 = true;
            ColorVision_Image6_2 = true;

            // Both visual fields start at 140.0 instead of the default 0.
            LeftVisualField = 140.0d;
            RightVisualField = 140.0d;
        }

        #endregion Constructors
    }
}
