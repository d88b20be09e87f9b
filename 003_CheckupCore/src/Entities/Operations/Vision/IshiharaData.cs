/*
 * Holds an Ishihara colour-plate record as a reactive, serializable entity: plates 1 to 17 are
 * free-text strings, plates 18 to 24 are IshiharaInterpretation values, and Conclusion and
 * Suggestion are free text. The constructor seeds most plates with preset values, and Interpret
 * copies the current plate values into an IshiharaResult.
 */
#nullable disable
using System.Runtime.Serialization;
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Models.Operations.Vision;
using ReactiveUI;

namespace Checkup.Core.Entities.Operations.Vision
{
    using ReactiveUI.Fody.Helpers;

    public class IshiharaData : IntVisitChildReactiveEntity, Interfaces.IIshiharaData
    {
        /// <summary>
        /// Each property carries DataMember so the serializer includes it, and Reactive so
        /// ReactiveUI.Fody weaves in change notification when it is set.
        /// </summary>
        [DataMember]
        [Reactive]
        public string Plate1 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate2 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate3 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate4 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate5 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate6 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate7 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate8 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate9 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate10 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate11 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate12 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate13 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate14 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate15 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate16 { get; set; }

        [DataMember]
        [Reactive]
        public string Plate17 { get; set; }

        /// <summary>
        /// From Plate18 on, answers are IshiharaInterpretation values rather than text, and
        /// Interpret passes each one as its own argument instead of in the array.
        /// </summary>
        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate18 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate19 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate20 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate21 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate22 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate23 { get; set; }

        [DataMember]
        [Reactive]
        public IshiharaInterpretation Plate24 { get; set; }

        [DataMember]
        [Reactive]
        public string Conclusion { get; set; }

        [DataMember]
        [Reactive]
        public string Suggestion { get; set; }

        /// <summary>
        /// Builds a new IshiharaResult from the values at call time. Plates 18 to 24 go in as seven
        /// positional arguments in plate order. Plates 1 to 17 go in as a fresh 17-element array,
        /// where index 0 holds Plate1 and index 16 holds Plate17. Conclusion and Suggestion are not
        /// passed.
        /// </summary>
        public IshiharaResult Interpret()
        {
            return new IshiharaResult(
                Plate18,
                Plate19,
                Plate20,
                Plate21,
                Plate22,
                Plate23,
                Plate24,
                new string[]
                {
                    Plate1,
                    Plate2,
                    Plate3,
                    Plate4,
                    Plate5,
                    Plate6,
                    Plate7,
                    Plate8,
                    Plate9,
                    Plate10,
                    Plate11,
                    Plate12,
                    Plate13,
                    Plate14,
                    Plate15,
                    Plate16,
                    Plate17
                }
            );
        }

        public IshiharaData()
        {
            // Every text plate is preset to a fixed string; Plate14 and Plate15 get "x" rather
            // than a number.
            Plate1 = "12";
            Plate2 = "8";
            Plate3 = "29";
            Plate4 = "5";
            Plate5 = "3";
            Plate6 = "15";
            Plate7 = "74";
            Plate8 = "6";
            Plate9 = "45";
            Plate10 = "5";
            Plate11 = "7";
            Plate12 = "16";
            Plate13 = "73";
            Plate14 = "x";
            Plate15 = "x";
            Plate16 = "26";
            Plate17 = "42";
            // Only Plate19 and Plate24 are set explicitly, so Plate18 and Plate20 to Plate23 keep
            // the enum's default value.
            Plate19 = IshiharaInterpretation.Indefinite;
            Plate24 = IshiharaInterpretation.Indefinite;
            
            // These start empty rather than null, even though nullable checking is disabled for
            // this file.
            Conclusion = string.Empty;
            Suggestion = string.Empty;
        }
    }
}
