/*
 * Writes test samples as semicolon-separated lines in invariant culture and reads them back, with
 * one column per field in the order of Header.
 */
using System.Globalization;

namespace Checkup.Core;

public static class TestCsv
{
    public const string Header = "sec;cpu_temp;cpu_clock_mhz;cpu_load;cpu_power_w;gpu_temp;gpu_load";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Seconds are rounded to a whole number, so a sample at 12.6 s is written as 13.
    /// </summary>
    public static string Line(TestSample s) => string.Join(';',
        ((int)Math.Round(s.Elapsed.TotalSeconds)).ToString(Inv),
        F(s.CpuTemp), F(s.CpuClockMhz), F(s.CpuLoad), F(s.CpuPowerW), F(s.GpuTemp), F(s.GpuLoad));

    public static IReadOnlyList<TestSample> Parse(IEnumerable<string> lines)
    {
        var list = new List<TestSample>();
        foreach (var line in lines)
        {
            var c = line.Split(';');
            // Lines with fewer than seven cells or a non-integer first cell, such as the header
            // itself, are skipped silently.
            if (c.Length >= 7 && int.TryParse(c[0], NumberStyles.Integer, Inv, out int sec))
                list.Add(new TestSample(TimeSpan.FromSeconds(sec),
                    P(c[1]), P(c[2]), P(c[3]), P(c[4]), P(c[5]), P(c[6])));
        }
        return list;
    }

    /// <summary>
    /// A null value becomes an empty cell, and at most two decimals are kept, so 3.14159 is written
    /// as 3.14; P turns an empty or unparseable cell back into null.
    /// </summary>
    static string F(double? v) => v?.ToString("0.##", Inv) ?? "";
    static double? P(string s) => double.TryParse(s, NumberStyles.Float, Inv, out double v) ? v : null;
}
