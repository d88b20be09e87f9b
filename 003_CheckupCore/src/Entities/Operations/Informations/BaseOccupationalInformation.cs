#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

/// <summary>
/// Abstract base holding the work fields shared by occupational information entities.
/// </summary>
public abstract class BaseOccupationalInformation : ReactiveEntity<int>, IOccupationalInformation
{
    [DataMember, Reactive]
    public int JobDuration { get; set; }

    [DataMember, Reactive]
    public string Department { get; set; }

    [DataMember, Reactive]
    public string Company { get; set; }

    [DataMember, Reactive]
    public string JobDescription { get; set; }
}
