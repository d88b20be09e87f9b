/*
 * Stores two rounds of visual acuity readings for each eye and for both eyes, together with the
 * apparatus used for each reading and free-text conclusion and suggestion. The properties are
 * serializable and raise change notifications. IsTest2Used is computed from the second-round
 * strings and marked NotMapped, so Entity Framework does not store it. Interpret passes the whole
 * entity to VisualAcuityResult.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Models.Operations.Vision;
using ReactiveUI.Fody.Helpers;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Vision
{
    public class VisualAcuityData : IntVisitChildReactiveEntity, IVisualAcuityData
    {
        #region Properties

        [DataMember]
        [Reactive] public string Test1_BothEye { get; set; }

        [DataMember]
        [Reactive] public string Test1_LeftEye { get; set; }

        [DataMember]
        [Reactive] public string Test1_RightEye { get; set; }

        /// <summary>
        /// Each reading has its own apparatus value. None is set in the constructor, so each starts
        /// at the enum's default value.
        /// </summary>
        [DataMember]
        [Reactive] public VisualApparatus Test1_BothEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public VisualApparatus Test1_LeftEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public VisualApparatus Test1_RightEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public string Test2_BothEye { get; set; }

        [DataMember]
        [Reactive] public string Test2_LeftEye { get; set; }

        [DataMember]
        [Reactive] public string Test2_RightEye { get; set; }

        [DataMember]
        [Reactive] public VisualApparatus Test2_BothEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public VisualApparatus Test2_LeftEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public VisualApparatus Test2_RightEyeApparatus { get; set; }

        [DataMember]
        [Reactive] public string Conclusion { get; set; }

        [DataMember]
        [Reactive] public string Suggestion { get; set; }

        /// <summary>
        /// This is computed on each read and carries no Reactive attribute. Editing a Test2 field
        /// therefore sends no change notification for this property.
        /// </summary>
        [NotMapped]
        public bool IsTest2Used
        {
            get
            {
                // All three second-round strings must be non-empty. If only Test2_LeftEye is
                // filled, for example, the result is false.
                return !string.IsNullOrEmpty(Test2_BothEye)
                    && !string.IsNullOrEmpty(Test2_LeftEye)
                    && !string.IsNullOrEmpty(Test2_RightEye);
            }
        }

        #endregion Properties

        #region Methods

        public VisualAcuityResult Interpret()
        {
            return new VisualAcuityResult(this);
        }

        #endregion Methods

        #region Constructors

        public VisualAcuityData()
        {
            Test1_BothEye = string.Empty;
            Test1_LeftEye = string.Empty;
            Test1_RightEye = string.Empty;

            // Because these start empty, a new record reports IsTest2Used as false until all three
            // second-round readings are entered.
            Test2_BothEye = string.Empty;
            Test2_LeftEye = string.Empty;
            Test2_RightEye = string.Empty;

            Conclusion = string.Empty;
            Suggestion = string.Empty;
        }
        #endregion Constructors
    }
}
