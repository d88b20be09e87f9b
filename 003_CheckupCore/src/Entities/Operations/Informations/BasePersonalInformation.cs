/*
 * Abstract base for personal-information entities: drinking, smoking, vision-correction and
 * medical-history answers, each serializable and raising change notifications.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

public abstract class BasePersonalInformation : ReactiveEntity<int>, IPersonalInformation
{
    /// <summary>
    /// The Reactive attribute makes Fody weave a change notification into each setter, and
    /// DataMember adds the property to data-contract serialization; every property below uses this
    /// pair.
    /// </summary>
    [DataMember, Reactive]
    public Drinking Drinking { get; set; }

    [DataMember, Reactive]
    public string DrinkingAmount { get; set; }

    [DataMember, Reactive]
    public Smoking Smoking { get; set; }

    [DataMember, Reactive]
    public double SmokingAmount { get; set; }

    [DataMember, Reactive]
    public int LastestSmokingSession { get; set; }

    [DataMember, Reactive]
    public int EarResting { get; set; }

    [DataMember, Reactive]
    public VisionCorrection VisionCorrectionUsage { get; set; }

    [DataMember, Reactive]
    public string PastHistory { get; set; }

    [DataMember, Reactive]
    public string Medications { get; set; }

    [DataMember, Reactive]
    public string Diseases { get; set; }

    [DataMember, Reactive]
    public string Allergies { get; set; }

    protected BasePersonalInformation()
    {
        // Text fields start empty rather than null, so they can be read or bound before any answer
        // is entered; enum and numeric fields keep their defaults.
        DrinkingAmount = string.Empty;
        PastHistory = string.Empty;
        Medications = string.Empty;
        Diseases = string.Empty;
        Allergies = string.Empty;
    }
}
