/*
 * Lists byte-backed color deficiency types. Protanomaly is zero, so an unset result reads as
 * Protanomaly.
 */
namespace Checkup.Core.Models.Operations.Vision
{
    public enum OccupationalColorTestResult : byte
    {
        Protanomaly,

        Deuteroanomaly,

        Tritanomaly
    }
}
