/*
 * Picks the hottest of the same-named entries; missing readings sort last, and an empty input
 * gives null.
 */
namespace Checkup.Core;

public static class GpuSensors
{
    public static T Hottest<T>(IEnumerable<T> sameName, Func<T, double?> temp) where T : class =>
        sameName.OrderByDescending(x => temp(x) ?? double.MinValue).FirstOrDefault();
}
