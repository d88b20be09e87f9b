namespace Checkup.Core;

/// <summary>
/// The single safety rule that governs both the bare stress test and the «test
/// the processor» guided recipe: on a sustained temperature at the limit
/// (margin below TjMax) the load is stopped, and on a sensor that has gone
/// silent it is stopped as well.
/// </summary>
public sealed class AutostopGuard
{
    public const double DefaultMargin = 5.0;
    public const int HotInRow = 3;   // sustained, not one spike
    public const int LostInRow = 5;  // dropouts are frequent and brief

    int _hot, _lost;

    /// <summary>
    /// With TjMax 95 and margin 5, the limit is 90, and a reading at or above it is hot.
    /// </summary>
    public AutostopGuard(double tjMax, double margin = DefaultMargin) => Limit = tjMax - margin;

    public double Limit { get; }
    public bool IsHot { get; private set; }

    /// Returns Autostop after a sustained hot run, SensorLost after a run of missing readings.
    public StressStop? Feed(double? cpuTemp)
    {
        // A missing reading leaves _hot untouched, so hot, missing, hot, hot still reaches three
        // in a row.
        if (cpuTemp is not { } t) return ++_lost >= LostInRow ? StressStop.SensorLost : null;

        _lost = 0;
        // Only a real reading resets the dropout run and updates IsHot.
        IsHot = t >= Limit;
        _hot = IsHot ? _hot + 1 : 0;
        return _hot >= HotInRow ? StressStop.Autostop : null;
    }
}
