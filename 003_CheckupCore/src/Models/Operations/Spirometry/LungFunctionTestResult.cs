/*
 * Lists byte-backed lung function outcomes. Normal is explicitly zero, so an unset result reads as
 * Normal.
 */
namespace Checkup.Core.Models.Operations.Spirometry
{
    public enum LungFunctionTestResult : byte
    {
        Normal = 0,

        Obstruction,

        Restriction,

        Mix,

        SmallAirway,

        Unknown
    }
}
