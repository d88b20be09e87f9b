#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Reports
{
    /// <summary>
    /// The tests chosen for a visit.
    /// </summary>
    public class SelectedTaskData : IntVisitChildReactiveEntity, ISelectedTaskData
    {
        [DataMember, Reactive] public bool IsSpirometryTested { get; set; }
        [DataMember, Reactive] public bool IsAudiometryTested { get; set; }
        [DataMember, Reactive] public bool IsVisualAcuityTested { get; set; }
        [DataMember, Reactive] public bool IsColorBlindnessTested { get; set; }
        [DataMember, Reactive] public bool IsOccupationalVisionTested { get; set; }
    }
}
