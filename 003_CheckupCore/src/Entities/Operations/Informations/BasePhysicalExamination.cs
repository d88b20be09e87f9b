#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

/// <summary>
/// Abstract base holding the vitals and findings shared by physical examination entities.
/// A body area is normal while its abnormality text is null: ticking normal clears the text, and
/// unticking it (or typing a finding) makes the text non-null. A reading is done while it is not
/// null. The *_IsNormal and *_IsDone flags are not stored; they are read from the text.
/// </summary>
public abstract class BasePhysicalExamination : ReactiveEntity<int>, IPhysicalExamination
{
    [DataMember, Reactive]
    public double Height { get; set; }

    [DataMember, Reactive]
    public double Weight { get; set; }

    [DataMember, Reactive]
    public double SBP { get; set; }

    [DataMember, Reactive]
    public double DBP { get; set; }

    [DataMember, Reactive]
    public double PulseRate { get; set; }

    [DataMember, Reactive]
    public double RespirationRate { get; set; }

    /// <summary>
    /// Weight in kg over the square of the height in metres (height is kept in cm).
    /// </summary>
    [NotMapped]
    public double BMI => Weight / Math.Pow(Height / 100, 2);

    [NotMapped]
    public string BloodPressure => $"{SBP}/{DBP}";

    private string _eyeEarNoseAbnormality;

    [DataMember]
    public string EyeEarNose_Abnormality
    {
        get => _eyeEarNoseAbnormality;
        set => SetText(ref _eyeEarNoseAbnormality, value, nameof(EyeEarNose_IsNormal));
    }

    [NotMapped]
    public bool EyeEarNose_IsNormal
    {
        get => _eyeEarNoseAbnormality == null;
        set => EyeEarNose_Abnormality = value ? null : _eyeEarNoseAbnormality ?? string.Empty;
    }

    private string _mouthThroatAbnormality;

    [DataMember]
    public string MouthThroat_Abnormality
    {
        get => _mouthThroatAbnormality;
        set => SetText(ref _mouthThroatAbnormality, value, nameof(MouthThroat_IsNormal));
    }

    [NotMapped]
    public bool MouthThroat_IsNormal
    {
        get => _mouthThroatAbnormality == null;
        set => MouthThroat_Abnormality = value ? null : _mouthThroatAbnormality ?? string.Empty;
    }

    private string _lymphnodesAbnormality;

    [DataMember]
    public string Lymphnodes_Abnormality
    {
        get => _lymphnodesAbnormality;
        set => SetText(ref _lymphnodesAbnormality, value, nameof(Lymphnodes_IsNormal));
    }

    [NotMapped]
    public bool Lymphnodes_IsNormal
    {
        get => _lymphnodesAbnormality == null;
        set => Lymphnodes_Abnormality = value ? null : _lymphnodesAbnormality ?? string.Empty;
    }

    private string _heartAbnormality;

    [DataMember]
    public string Heart_Abnormality
    {
        get => _heartAbnormality;
        set => SetText(ref _heartAbnormality, value, nameof(Heart_IsNormal));
    }

    [NotMapped]
    public bool Heart_IsNormal
    {
        get => _heartAbnormality == null;
        set => Heart_Abnormality = value ? null : _heartAbnormality ?? string.Empty;
    }

    private string _lungAbnormality;

    [DataMember]
    public string Lung_Abnormality
    {
        get => _lungAbnormality;
        set => SetText(ref _lungAbnormality, value, nameof(Lung_IsNormal));
    }

    [NotMapped]
    public bool Lung_IsNormal
    {
        get => _lungAbnormality == null;
        set => Lung_Abnormality = value ? null : _lungAbnormality ?? string.Empty;
    }

    private string _abdomenAbnormality;

    [DataMember]
    public string Abdomen_Abnormality
    {
        get => _abdomenAbnormality;
        set => SetText(ref _abdomenAbnormality, value, nameof(Abdomen_IsNormal));
    }

    [NotMapped]
    public bool Abdomen_IsNormal
    {
        get => _abdomenAbnormality == null;
        set => Abdomen_Abnormality = value ? null : _abdomenAbnormality ?? string.Empty;
    }

    private string _boneMuscleAbnormality;

    [DataMember]
    public string BoneMuscle_Abnormality
    {
        get => _boneMuscleAbnormality;
        set => SetText(ref _boneMuscleAbnormality, value, nameof(BoneMuscle_IsNormal));
    }

    [NotMapped]
    public bool BoneMuscle_IsNormal
    {
        get => _boneMuscleAbnormality == null;
        set => BoneMuscle_Abnormality = value ? null : _boneMuscleAbnormality ?? string.Empty;
    }

    private string _extremitiesAbnormality;

    [DataMember]
    public string Extremities_Abnormality
    {
        get => _extremitiesAbnormality;
        set => SetText(ref _extremitiesAbnormality, value, nameof(Extremities_IsNormal));
    }

    [NotMapped]
    public bool Extremities_IsNormal
    {
        get => _extremitiesAbnormality == null;
        set => Extremities_Abnormality = value ? null : _extremitiesAbnormality ?? string.Empty;
    }

    private string _neuroAbnormality;

    [DataMember]
    public string Neuro_Abnormality
    {
        get => _neuroAbnormality;
        set => SetText(ref _neuroAbnormality, value, nameof(Neuro_IsNormal));
    }

    [NotMapped]
    public bool Neuro_IsNormal
    {
        get => _neuroAbnormality == null;
        set => Neuro_Abnormality = value ? null : _neuroAbnormality ?? string.Empty;
    }

    private string _skinAbnormality;

    [DataMember]
    public string Skin_Abnormality
    {
        get => _skinAbnormality;
        set => SetText(ref _skinAbnormality, value, nameof(Skin_IsNormal));
    }

    [NotMapped]
    public bool Skin_IsNormal
    {
        get => _skinAbnormality == null;
        set => Skin_Abnormality = value ? null : _skinAbnormality ?? string.Empty;
    }

    private string _otherAbnormality;

    [DataMember]
    public string Other_Abnormality
    {
        get => _otherAbnormality;
        set => SetText(ref _otherAbnormality, value, nameof(Other_IsNormal));
    }

    [NotMapped]
    public bool Other_IsNormal
    {
        get => _otherAbnormality == null;
        set => Other_Abnormality = value ? null : _otherAbnormality ?? string.Empty;
    }

    private string _chestRadiographReading;

    [DataMember]
    public string ChestRadiograph_Reading
    {
        get => _chestRadiographReading;
        set => SetText(ref _chestRadiographReading, value, nameof(ChestRadiograph_IsDone));
    }

    [NotMapped]
    public bool ChestRadiograph_IsDone => _chestRadiographReading != null;

    private string _eKGReading;

    [DataMember]
    public string EKG_Reading
    {
        get => _eKGReading;
        set => SetText(ref _eKGReading, value, nameof(EKG_IsDone));
    }

    [NotMapped]
    public bool EKG_IsDone => _eKGReading != null;

    /// <summary>
    /// Sets a text field and announces the flag read from it as well.
    /// </summary>
    private void SetText(ref string field, string value, string flagName, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        this.RaiseAndSetIfChanged(ref field, value, propertyName);
        this.RaisePropertyChanged(flagName);
    }
}
