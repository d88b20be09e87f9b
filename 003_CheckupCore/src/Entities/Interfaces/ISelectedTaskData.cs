/*
 * Declares five test-selection flags, and an implementing class must supply all five bools.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface ISelectedTaskData
    {
        bool IsSpirometryTested { get; set; }
        bool IsAudiometryTested { get; set; }
        bool IsVisualAcuityTested { get; set; }
        bool IsColorBlindnessTested { get; set; }
        bool IsOccupationalVisionTested { get; set; }
    }
}
