/*
 * Checks a reported TjMax against 60–115 °C; values outside it become 95 and are flagged invalid,
 * while a missing value is null.
 */
namespace Checkup.Core;

public static class TjMaxRange
{
    public const double Min = 60, Max = 115;

    public static (double? Temp, bool Invalid) Check(double? raw) =>
        raw is not { } v ? (null, false) : (v >= Min && v <= Max ? v : StressRunner.DefaultTjMax, !(v >= Min && v <= Max));
}
