/*
 * Seven byte-backed values numbered 0 to 6, so the default is Preplacement.
 */
namespace Checkup.Core.Entities.Operations
{
    public enum VisitType : byte
    {
        Preplacement,
        Preemployment,
        Period,
        Risk,
        Confirmation,
        FitForWork,
        ChangingWork,
    }
}
