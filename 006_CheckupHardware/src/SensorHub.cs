/*
 * Wraps one LibreHardwareMonitor Computer, which is opened in the constructor with the CPU always
 * enabled and GPUs optional, and closed in Dispose. Update refreshes sensor values; ReadCpu,
 * ReadGpus and Dump only read the values from the last refresh, so Update must be called before
 * them. Each reader flattens a hardware item's sensors together with those of its sub-hardware,
 * filters them by sensor type and picks sensors by exact name in a preference order. ReadCpu also
 * derives TjMax and a clock figure from groups of sensors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibreHardwareMonitor.Hardware;

namespace Checkup.Hardware;

/// <summary>Долгоживущий монитор сенсоров.</summary>
public sealed class SensorHub : IDisposable
{
    /// <summary>
    /// Temperature sensors with this name ending hold the gap to TjMax, not a temperature;
    /// ReadTjMax strips the ending to find the matching temperature sensor.
    /// </summary>
    private const string DistanceSuffix = " Distance to TjMax";

    private readonly Computer _computer;

    public SensorHub(bool includeGpu)
    {
        _computer = new Computer { IsCpuEnabled = true, IsGpuEnabled = includeGpu };
        _computer.Open();
    }

    public void Update()
    {
        foreach (var hardware in _computer.Hardware)
        {
            hardware.Update();
            // Sub-hardware is refreshed too, because AllSensors reads its sensors as well.
            foreach (var sub in hardware.SubHardware) sub.Update();
        }
    }

    public CpuReading? ReadCpu()
    {
        var cpu = _computer.Hardware.FirstOrDefault(h => h.HardwareType == HardwareType.Cpu);
        if (cpu == null) return null;
        var all = AllSensors(cpu).ToList();

        // Distance sensors are kept at any value, while other temperatures must be above zero;
        // realTemps then removes the distance sensors so they cannot become the CPU temperature.
        var temps = all.Where(s => s.SensorType == SensorType.Temperature
                                   && (s.Value > 0 || s.Name.EndsWith(DistanceSuffix))).ToList();
        var realTemps = temps.Where(s => !s.Name.EndsWith(DistanceSuffix)).ToList();

        // The first listed name that is present wins; if none is present, the first remaining
        // temperature is used.
        var cpuTemp = Pick(realTemps, "CPU Package", "Core (Tctl/Tdie)", "Core (Tctl)", "Core Max")
                      ?? realTemps.FirstOrDefault();

        var (tjmax, tjNote, tjFromSensor) = ReadTjMax(cpu, temps);

        var (clock, clockNote) = ReadClock(all);

        var load = Pick(all.Where(s => s.SensorType == SensorType.Load), "CPU Total");
        // Power sensors reading zero are skipped.
        var package = Pick(all.Where(s => s.SensorType == SensorType.Power && s.Value > 0), "CPU Package", "Package");

        return new CpuReading(
            Name: cpu.Name,
            TempC: cpuTemp?.Value, TempSensor: cpuTemp?.Name,
            TjMaxC: tjmax, TjMaxSource: tjNote,
            ClockMhz: clock, ClockSensor: clockNote,
            LoadPct: load?.Value, PowerW: package?.Value,
            TjMaxMeasured: tjFromSensor);
    }

    public IReadOnlyList<GpuReading> ReadGpus() =>
        _computer.Hardware
            .Where(h => h.HardwareType is HardwareType.GpuNvidia or HardwareType.GpuAmd or HardwareType.GpuIntel)
            .Select(h =>
            {
                var all = AllSensors(h).ToList();
                // Zero temperatures are dropped here, but loads are kept at any value.
                var temps = all.Where(s => s.SensorType == SensorType.Temperature && s.Value > 0).ToList();
                var loads = all.Where(s => s.SensorType == SensorType.Load).ToList();
                var temp = Pick(temps, "GPU Core") ?? temps.FirstOrDefault();
                var load = Pick(loads, "GPU Core", "D3D 3D") ?? loads.FirstOrDefault();
                return new GpuReading(h.Name, h.HardwareType.ToString(), temp?.Value, load?.Value);
            })
            .ToList();

    /// <summary>Сырой дамп всех датчиков для диагностики.</summary>
    public IEnumerable<string> Dump()
    {
        foreach (var hw in _computer.Hardware)
        {
            var sensors = AllSensors(hw).ToList();
            // Hardware without sensors still gets a line; values are printed in invariant culture
            // with up to three decimals, or as "null".
            if (sensors.Count == 0) yield return $"{hw.HardwareType}\t{hw.Name}\t(нет датчиков)";
            foreach (var s in sensors)
                yield return $"{hw.HardwareType}\t{hw.Name}\t{s.SensorType}\t{s.Name}\t{s.Value?.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) ?? "null"}";
        }
    }

    public void Dispose() => _computer.Close();

    /// <summary>
    /// CPU TjMax: основной путь — датчики «Distance to TjMax»,
    /// TjMax = температура + дистанция. Для AMD без таких датчиков — примерное значение.
    /// </summary>
    private static (float? tjmax, string note, bool fromSensor) ReadTjMax(
        IHardware cpu, List<ISensor> temps)
    {
        // Each distance is paired with the temperature sensor of the stripped name. For example,
        // "Core #1 Distance to TjMax" at 35 plus "Core #1" at 65 gives 100. Pairs whose distance
        // is outside 0–127 or whose temperature is missing or zero are dropped.
        var distances = temps
            .Where(d => d.Name.EndsWith(DistanceSuffix))
            .Select(d => (d.Value, Temp: temps.FirstOrDefault(t => t.Name == d.Name[..^DistanceSuffix.Length])?.Value))
            .Where(p => p.Value is > 0 and < 127 && p.Temp is > 0)
            .Select(p => (float)Math.Round(p.Value!.Value + p.Temp!.Value))
            .ToList();
        if (distances.Count > 0)
        {
            // Суммы по ядрам могут расходиться из-за округления, поэтому берём моду (голосование).
            var mode = distances.GroupBy(v => v).OrderByDescending(g => g.Count()).First().Key;
            return (mode, "по датчику Distance to TjMax", true);
        }
        // An AMD name without usable distance sensors gets 95 and is marked as not measured.
        if (cpu.Name.Contains("AMD", StringComparison.OrdinalIgnoreCase)) return (95, "примерный (AMD)", false);
        return (null, "н/д", false);
    }

    private static (float? clock, string note) ReadClock(List<ISensor> all)
    {
        var clocks = all
            .Where(s => s.SensorType == SensorType.Clock && s.Value > 0)
            .ToList();

        // Сначала Effective-частота; иначе среднее по «Core #N».
        var eff = clocks.Where(s => s.Name.Contains("Effective", StringComparison.OrdinalIgnoreCase)).ToList();
        // A sensor named as an effective average is taken as it is, before averaging the per-core
        // effective clocks.
        var effAvg = eff.FirstOrDefault(s => s.Name.Contains("Average", StringComparison.OrdinalIgnoreCase));
        if (effAvg != null) return (effAvg.Value, effAvg.Name);
        // The Value! accesses are non-null because the clocks were filtered to values above zero.
        if (eff.Count > 0) return (eff.Average(s => s.Value!.Value), "среднее Effective по ядрам");

        var corePerThread = clocks.Where(s => s.Name.Contains("Core #")).ToList();
        if (corePerThread.Count > 0)
            return (corePerThread.Average(s => s.Value!.Value), "среднее по ядрам, не Effective");

        // Both parts are null when no clock reads above zero.
        return (null, null);
    }

    private static ISensor? Pick(IEnumerable<ISensor> sensors, params string[] names)
    {
        // The input is materialized once, because it is searched again for each name.
        var list = sensors.ToList();
        foreach (var name in names)
        {
            var found = list.FirstOrDefault(s => s.Name == name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// Recurses depth first, yielding a device's own sensors before those of its sub-hardware.
    /// </summary>
    private static IEnumerable<ISensor> AllSensors(IHardware h) =>
        h.Sensors.Concat(h.SubHardware.SelectMany(AllSensors));
}
