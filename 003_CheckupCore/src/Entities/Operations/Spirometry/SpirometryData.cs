/*
 * Holds one visit's spirometry measurements as a serializable, change-notifying entity. FVC and
 * FEV1 have hand-written setters so that each change also notifies bindings of the computed
 * FEV1_FVC ratio. Interpret combines the current measurements with the gender, age and height
 * passed in, and builds a SpirometryResult from them.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Models.Operations.Spirometry;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Spirometry
{
    public class SpirometryData : IntVisitChildReactiveEntity, ISpirometryData
    {
        #region Fields

        private double fVC, fEV1;

        #endregion Fields

        #region Properties

        [DataMember]
        public double FVC
        {
            get { return fVC; }
            set
            {
                this.RaiseAndSetIfChanged(ref fVC, value);
                // FEV1_FVC has no setter of its own, so this line is what refreshes bindings to
                // the ratio. It runs on every assignment, even when RaiseAndSetIfChanged found the
                // value unchanged.
                this.RaisePropertyChanged(nameof(FEV1_FVC));
            }
        }

        [DataMember]
        public double FEV1
        {
            get { return fEV1; }
            set
            {
                this.RaiseAndSetIfChanged(ref fEV1, value);
                this.RaisePropertyChanged(nameof(FEV1_FVC));
            }
        }

        [DataMember]
        [Reactive]
        public double FEF25_75 { get; set; }

        [DataMember]
        [Reactive]
        public double PEF { get; set; }

        /// <summary>
        /// The ratio is computed on each read and never stored, so it cannot drift from its inputs.
        /// For example, FEV1 3.2 and FVC 4.0 give 0.8. If FVC is 0, double division gives NaN when
        /// FEV1 is also 0 and infinity otherwise.
        /// </summary>
        public double FEV1_FVC
        {
            get
            {
                return FEV1 / FVC;
            }
        }


        [DataMember]
        [Reactive]
        public string Conclusion { get; set; }

        [DataMember]
        [Reactive]
        public string Suggestion { get; set; }       

        /// <summary>
        /// This property has no Reactive attribute, so assigning a new image raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public byte[] GraphPNGImage { get; set; }

        #endregion Properties

        #region Methods

        public SpirometryResult Interpret(Gender gender, double age, double heightCm)
        {
            // The ratio is read once here, at call time. The argument order puts FEV1 before FVC.
            return new SpirometryResult(gender, age, heightCm, FEV1, FVC, FEV1_FVC, FEF25_75, PEF);
        }

        #endregion Methods

        #region Constructors

        /// <summary>
        /// The strings start empty rather than null. The numeric measurements keep their default of
        /// 0.
        /// </summary>
        public SpirometryData()
        {
            Conclusion = string.Empty;
            Suggestion = string.Empty;            
        }

        #endregion Constructors
    }
}
