/*
 * Fourteen byte-backed groups numbered 0 to 13 in declaration order. Unknown is 0, so an unset
 * value reads as Unknown, and reordering the members changes every later number.
 */
namespace Checkup.Core.Entities.Hospital
{
    public enum LabGroup : byte
    {
        Unknown,
        Manual,
        Miscellaneous,
        CompletedBloodCount,
        LiverFunctionTest,
        LipidProfile,
        Kidney,
        UrineAnalysis,
        Serology,
        HepatisB,
        HepatisA,
        Imaging,
        Radiology,
        Electrocardiogram,
    }
}
