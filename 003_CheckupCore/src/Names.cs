using System.Text.RegularExpressions;

namespace Checkup.Core;

/// <summary>
/// Названия так, как их написал производитель, а не лепет Windows.
///
/// WMI отдаёт «Intel(R) Core(TM) i7-14650HX @ 2.2GHz» и «ASUSTeK COMPUTER INC.» — правду для
/// бухгалтерии, но не для человека.
/// </summary>
public static partial class Names
{
    /// <summary>
    /// 2^30 bytes. Sizes are shown in binary gigabytes except for disks.
    /// </summary>
    public const long GiB = 1_073_741_824;

    /// <summary>«Intel(R) Core(TM) i7-14650HX @ 2.2GHz» → «Core i7-14650HX»: без («R») и частоты.</summary>
    public static string ShortCpu(string? name)
    {
        // A null or blank name gives the "NA" text.
        if (string.IsNullOrWhiteSpace(name)) return Loc.Get("NA");
        var s = name.Replace("(R)", "").Replace("(TM)", "").Replace("(tm)", "");
        // Frequency goes first, while the "@" it is anchored to is still in place.
        s = AtFrequency().Replace(s, "");
        s = Regex.Replace(s, @"\b\d+(st|nd|rd|th) Gen\b", "", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\b(Intel|AMD|CPU|Processor)\b", "", RegexOptions.IgnoreCase);
        // Cuts everything from "with Radeon" to the end of the name.
        s = Regex.Replace(s, @"\bwith Radeon.*$", "", RegexOptions.IgnoreCase);
        s = Regex.Replace(s, @"\b\d+-Core\b", "", RegexOptions.IgnoreCase);
        return Spaces().Replace(s, " ").Trim();
    }

    /// <summary>«ASUSTeK COMPUTER INC.» → «ASUS», «Micro-Star INTERNATIONAL CO., LTD» → «MSI».</summary>
    public static string? ShortManufacturer(string? manufacturer)
    {
        // Placeholders give null, so callers leave the maker out entirely.
        if (string.IsNullOrWhiteSpace(manufacturer) || IsPlaceholder(manufacturer)) return null;
        var m = manufacturer.Trim();
        // Prefixes are checked in order and the first match wins. Names with no match are returned
        // trimmed but otherwise unchanged.
        foreach (var (prefix, brand) in new[]
        {
            ("ASUS", "ASUS"), ("Micro-Star", "MSI"), ("Hewlett", "HP"), ("HP", "HP"),
            ("Lenovo", "Lenovo"), ("Dell", "Dell"), ("Acer", "Acer"), ("Gigabyte", "Gigabyte"),
            ("Huawei", "Huawei"), ("Honor", "Honor"), ("Samsung", "Samsung"), ("Apple", "Apple"),
            ("Microsoft", "Microsoft"), ("Xiaomi", "Xiaomi"), ("Toshiba", "Toshiba"),
            ("Dynabook", "Dynabook"), ("Sony", "Sony"), ("Fujitsu", "Fujitsu"), ("ASRock", "ASRock"),
        })
            if (m.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) return brand;
        return m;
    }

    // Заглушки, которые прошивка пишет вместо настоящих значений; 123456789 — тоже не серийный номер.
    public static bool IsPlaceholder(string? value) => string.IsNullOrWhiteSpace(value) || value.Trim().ToLowerInvariant() switch
    {
        var v when v.Contains("to be filled") => true,
        var v when v.Contains("default string") => true,
        var v when v.Contains("system serial") || v.Contains("system manufacturer")
                 || v.Contains("system product") => true,
        var v when v.Contains("not specified") || v.Contains("not applicable") => true,
        "none" or "n/a" or "0" or "00000000" or "123456789" or "o.e.m." => true,
        _ => false,
    };

    public static string Model(MachineInfo m)
    {
        var maker = ShortManufacturer(m.Manufacturer);
        // The "!" is covered: IsPlaceholder is true for null and blank values.
        var model = IsPlaceholder(m.Model) ? null : m.Model!.Trim();
        // «ProDesk 600 G6 Tower» не делаем «HP HP ProDesk …».
        if (maker is not null && model is not null
            && model.StartsWith(maker, StringComparison.OrdinalIgnoreCase))
            return model;
        var s = string.Join(" ", new[] { maker, model }.Where(x => x is not null));
        // If both maker and model are missing, the "NA" text is shown.
        return s.Length > 0 ? s : Loc.Get("NA");
    }

    /// <summary>Байты → целые ГБ одним словом: «16».</summary>
    public static string Gb(long bytes) => Math.Round(bytes / (double)GiB).ToString("0", Loc.Culture);

    /// <summary>
    /// Размер модуля памяти: от 10 ГБ — целые гигабайты, от 0.95 ГБ — с одним знаком, меньше — в мегабайтах.
    /// </summary>
    public static string Size(long bytes)
    {
        // 16 GiB shows as "16". 8 GiB shows as "8.0". 10^9 bytes is 0.93 GiB and shows as "954
        // MB".
        var gb = bytes / (double)GiB;
        if (gb >= 10) return Math.Round(gb).ToString("0", Loc.Culture) + " " + Loc.Get("Unit_GB");
        if (gb >= 0.95) return gb.ToString("0.0", Loc.Culture) + " " + Loc.Get("Unit_GB");
        // A negative size shows as 0 MB.
        return Math.Max(0, Math.Round(bytes / 1_048_576.0)).ToString("0", Loc.Culture) + " " + Loc.Get("Unit_MB");
    }

    /// <summary>Размер файла для людей: меньше мегабайта в МБ не измеряют.</summary>
    public static string FileSize(long bytes)
    {
        if (bytes >= 1_048_576) return Size(bytes);
        // Меньше килобайта — словами, а не «0 КБ».
        if (bytes < 1024) return Loc.Get("Size_LessThanKB");
        // Integer division truncates, so 1535 bytes shows as "1 KB".
        return (bytes / 1024).ToString("0", Loc.Culture) + " " + Loc.Get("Unit_KB");
    }

    /// <summary>Байты → ГБ для места на диске: Windows меряет в степенях 1000, как их пишут на ящике.</summary>
    public static string DiskGb(long bytes) => Math.Round(bytes / 1e9).ToString("0", Loc.Culture);

    /// <summary>
    /// The group separator ends up as a no-break space even in cultures that use the narrow one.
    /// This keeps the number from wrapping mid-way.
    /// </summary>
    public static string Number(long n) => n.ToString("#,0", Loc.Culture).Replace('\u202F', '\u00A0');

    public static string Decimal1(double v) => v.ToString("0.0", Loc.Culture);

    /// <summary>
    /// The day.month.year order stays fixed whatever Loc.Culture is.
    /// </summary>
    public static string Date(DateTime d) => d.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);

    // «CPU @ 2.2GHz» — частота бегает, в обзоре только шум.
    [GeneratedRegex(@"@\s*[\d.,]+\s*GHz", RegexOptions.IgnoreCase)]
    private static partial Regex AtFrequency();

    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();
}
