/*
 * Produces synthetic sensor samples for a demo run as a function of elapsed time plus seeded
 * noise. Each profile uses temperature curves of the form A − B·e^(−t/τ), which start at A − B and
 * approach A. It pairs them with a CPU frequency that either holds steady or holds and then falls
 * linearly to a floor, plus fixed load figures. The noise generator is seeded from the profile, so
 * the same profile and call sequence give identical samples.
 */
using Checkup.Core;

namespace Checkup.Hardware.Demo;

public enum DemoProfile { Hot, Cool, Overheat, Idle }

/// <summary>
/// Поставщик данных профиля демо-прогона: T° по закону Ньютона,
/// частота по троттлинг-модели, нагрузка выставляется группами.
/// </summary>
public sealed class DemoSensorSource(
    DemoProfile profile, bool gpuLoaded = false, bool cpuLoaded = true) : ISensorSource
{
    public Checkup.Core.TestSample Read(TimeSpan elapsed)
    {
        // NextDouble is in [0, 1), so the result lies in [−amplitude, amplitude).
        double Noise(double amplitude) => (_noise.NextDouble() - 0.5) * 2 * amplitude;
        double t = elapsed.TotalSeconds;
        // Swings ±1.2 around 47.5 with a period of 2π·9 ≈ 56.5 s; only Idle and an unloaded CPU in
        // the default branch use it.
        double baseRoom = 47.5 + Math.Sin(t / 9) * 1.2 + Noise(0.4);

        if (profile == DemoProfile.Idle)
        {
            return new TestSample(
                elapsed,
                baseRoom, 3600 + Noise(300), 4 + Noise(2), 9,
                41 + Math.Sin(t / 13) + Noise(0.3), 3);
        }

        if (profile == DemoProfile.Overheat)
        {
            double cpuHot = 97.5 - 50 * Math.Exp(-t / 20) + Noise(0.2);
            // Holds 4200 for 30 s, then drops 15 per second and reaches the 3000 floor at t = 30 +
            // 1200 / 15 = 110 s.
            double freqHot = t < 30 ? 4200 : Math.Max(3000, 4200 - (t - 30) * 15);
            double gpuHot = 83 - 42 * Math.Exp(-t / 50) + Noise(0.3);
            return new TestSample(
                elapsed,
                cpuHot, freqHot + Noise(15), 100, 28,
                gpuHot, 98);
        }

        if (profile == DemoProfile.Hot)
        {
            // Starts at 94.6 − 48 = 46.6 and approaches 94.6. The frequency reaches its 3100 floor
            // at t = 40 + 1100 / 13.75 = 120 s.
            double cpuWarm = 94.6 - 48 * Math.Exp(-t / 23) + Noise(0.2);
            double freqWarm = t < 40 ? 4200 : Math.Max(3100, 4200 - (t - 40) * 13.75); // полный бустинг вначале
            double gpuWarm = (gpuLoaded
                ? 86.5 - 45 * Math.Exp(-t / 40)
                : 77 - 36 * Math.Exp(-t / 45)) + Noise(0.3);
            return new TestSample(
                elapsed,
                cpuWarm, freqWarm + Noise(15), 100, 28,
                gpuWarm, gpuLoaded ? 99 : 4);
        }

        // Cool profile: a loaded CPU goes from 46.5 toward 71.5. An unloaded CPU is replaced by
        // the room curve plus up to 6 degrees, with a 60 s time constant.
        double cpuTarget = 71.5 - 25 * Math.Exp(-t / 40) + Noise(0.3);
        if (!cpuLoaded)
        {
            cpuTarget = baseRoom + 6 * (1 - Math.Exp(-t / 60));
        }

        double gpuTarget = (gpuLoaded
            ? 72 - 30 * Math.Exp(-t / 40)
            : 66.5 - 26 * Math.Exp(-t / 45)) + Noise(0.3);

        return new TestSample(
            elapsed,
            cpuTarget, cpuLoaded ? 4100 + Noise(15) : 3600 + Noise(300),
            cpuLoaded ? 100 : 5, cpuLoaded ? 28 : 9,
            gpuTarget, gpuLoaded ? 99 : 4);
    }

    // В демо-прогоне Tj.Max фиксирован на 100 °C.
    public double? TjMax => 100;

    public bool TjMaxApproximate => false;

    public void Dispose()
    {
    }

    /// <summary>
    /// Seed = profile ordinal + 1, so Hot, Cool, Overheat and Idle get seeds 1–4.
    /// </summary>
    private readonly Random _noise = new(unchecked((int)profile + 1));
}
