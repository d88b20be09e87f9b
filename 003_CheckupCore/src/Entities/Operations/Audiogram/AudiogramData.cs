#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Models.Operations.Audiogram;
using ReactiveUI.Fody.Helpers;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Audiogram
{
    /// <summary>
    /// Pure-tone hearing thresholds in dB for each ear at 500 to 8000 Hz.
    /// </summary>
    public class AudiogramData : IntVisitChildReactiveEntity, IAudiogramData
    {
        [DataMember, Reactive] public double L_500 { get; set; }
        [DataMember, Reactive] public double L_1000 { get; set; }
        [DataMember, Reactive] public double L_2000 { get; set; }
        [DataMember, Reactive] public double L_3000 { get; set; }
        [DataMember, Reactive] public double L_4000 { get; set; }
        [DataMember, Reactive] public double L_6000 { get; set; }
        [DataMember, Reactive] public double L_8000 { get; set; }

        [DataMember, Reactive] public double R_500 { get; set; }
        [DataMember, Reactive] public double R_1000 { get; set; }
        [DataMember, Reactive] public double R_2000 { get; set; }
        [DataMember, Reactive] public double R_3000 { get; set; }
        [DataMember, Reactive] public double R_4000 { get; set; }
        [DataMember, Reactive] public double R_6000 { get; set; }
        [DataMember, Reactive] public double R_8000 { get; set; }

        [DataMember, Reactive] public string Conclusion { get; set; }

        [DataMember, Reactive] public string Suggestion { get; set; }

        /// <summary>
        /// Chart drawn by the client for the certificate; not stored.
        /// </summary>
        [NotMapped]
        public byte[] GraphPNGImage { get; set; }

        public AudiogramResult Interpret()
        {
            return new AudiogramResult(this);
        }
    }
}
