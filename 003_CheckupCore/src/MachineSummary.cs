using System.Text.RegularExpressions;

namespace Checkup.Core;

/// <summary>
/// Собирает информацию об устройстве в строки, приведённые к виду производителя.
/// </summary>
public static partial class MachineSummary
{
    /// <summary>
    /// Card lines in a fixed order: title, CPU, main graphics card if any, memory, Windows.
    /// </summary>
    public static IReadOnlyList<string> Parts(MachineInfo m)
    {
        var parts = new List<string> { Title(m), Names.ShortCpu(m.Cpu) };
        // No graphics line is added when the list of cards is null or empty.
        var gpu = MainGpu(m);
        if (gpu is not null) parts.Add(GpuText(gpu));
        parts.Add(Loc.Format("Spec_Ram", Names.Gb(m.RamBytes)));
        parts.Add(m.Windows);
        return parts;
    }

    /// <summary>Первая строка карточки. У самосборного ПК — плата, у остальных — модель устройства.</summary>
    public static string Title(MachineInfo m)
    {
        var kind = Loc.Get(m.Kind == DeviceKind.Laptop ? "Device_Laptop" : "Device_Desktop");
        // The board title is used only for a desktop whose board name is known and that counts as
        // self-built. Every other case falls back to the device kind plus the maker and model.
        if (m.Kind != DeviceKind.Laptop && Board(m) is { } board && IsSelfBuilt(m))
            return Loc.Format("Spec_OnBoard", kind, board);
        return $"{kind} {Names.Model(m)}";
    }

    /// <summary>Фирма в «коде модели производителя» не повторяется — пишем её в пару с кодом.</summary>
    public static string? Board(MachineInfo m)
    {
        if (Names.IsPlaceholder(m.Board)) return null;
        // Drops a trailing parenthesised code, so "X (ABC-1)" becomes "X". The code is shown
        // separately by CodeOf in the specs list.
        var code = BoardCode().Replace(m.Board, "").Trim();
        var maker = Names.ShortManufacturer(m.BoardMaker);
        // Adds the maker only when it is known and the code does not already start with it. This
        // avoids showing the maker name twice.
        return maker is not null && !code.StartsWith(maker, StringComparison.OrdinalIgnoreCase)
            ? $"{maker} {code}"
            : code;
    }

    /// <summary>Самосборный — если модели нет или она совпадает с названием платы.</summary>
    private static bool IsSelfBuilt(MachineInfo m) =>
        Names.IsPlaceholder(m.Model)
        || m.Board.Contains(m.Model.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>Та, по которой идёт разгон и которую проверяют: дискретная, если есть, иначе встроенная.</summary>
    public static GpuInfo? MainGpu(MachineInfo m) =>
        m.Gpus?.OrderBy(g => g.Integrated).ThenByDescending(g => g.VramBytes ?? 0).FirstOrDefault();

    /// <summary>Видеокарта для строки обзора: модель и объём памяти.</summary>
    public static string GpuText(GpuInfo g) =>
        !g.Integrated && g.VramBytes is { } v && v >= 536_870_912
            ? $"{ShortGpu(g.Name)} {Names.Gb(v)} {Loc.Get("Unit_GB")}"
            : ShortGpu(g.Name);

    /// <summary>Строка для экрана теста, который гоняет карту, а не камень: встроенная отмечена.</summary>
    public static string? StressGpu(MachineInfo m) =>
        MainGpu(m) is not { } g ? null : g.Integrated ? Loc.Format("Spec_GpuIntegrated", ShortGpu(g.Name)) : GpuText(g);

    /// <summary>Объём памяти и её тип, если все планки одного типа.</summary>
    public static string? RamText(long ramBytes, MemoryLayout? memory)
    {
        // A zero or negative total gives no line at all.
        if (ramBytes <= 0) return null;
        var total = $"{Names.Gb(ramBytes)} {Loc.Get("Unit_GB")}";
        // Empty type names are ignored. With mixed types, or with no layout, only the total is
        // shown.
        var kind = memory?.Sticks.Select(s => s.Type).Distinct().Where(t => !string.IsNullOrEmpty(t)).ToList();
        return kind is { Count: 1 } ? $"{total} · {kind[0]}" : total;
    }

    /// <summary>Имя карты для обзора — без мусора вроде «(R)» и без вендора.</summary>
    public static string ShortGpu(string name)
    {
        // Так Windows представляет карту без установленного драйвера.
        if (name.Contains("Basic Display", StringComparison.OrdinalIgnoreCase)
            || name.Contains("Базовый видеоадаптер", StringComparison.OrdinalIgnoreCase))
            return Loc.Get("Spec_GpuNoDriver");
        var s = name.Replace("(R)", "").Replace("(TM)", "").Replace("(tm)", "");
        // If removing vendors and marks leaves nothing, the raw name is returned instead of an
        // empty string.
        return Spaces().Replace(GpuVendor().Replace(s, ""), " ").Trim() is { Length: > 0 } t ? t : name;
    }

    /// <summary>
    /// Spec rows: CPU, every graphics card, memory, board, model, BIOS, Windows. Rows for unknown
    /// values are skipped, except CPU, memory and a missing card, which show the "NA" text.
    /// </summary>
    public static IReadOnlyList<Fact> Specs(MachineInfo m)
    {
        var na = Loc.Get("NA");
        var rows = new List<Fact>
        {
            new(Loc.Get("Spec_Cpu"), m.Cpu?.Trim() ?? na),
        };
        // A null card list is treated as empty, so the "NA" row appears only when no card is
        // reported.
        var gpus = m.Gpus ?? Array.Empty<GpuInfo>();
        if (gpus.Count == 0)
            rows.Add(new(Loc.Get("Spec_Gpu"), na));
        // Дискретная первой: ради неё это окно и смотрят.
        foreach (var g in gpus.OrderBy(g => g.Integrated))
            rows.Add(new(Loc.Get("Spec_Gpu"), g.Integrated
                ? Loc.Format("Spec_GpuIntegrated", ShortGpu(g.Name))
                : GpuText(g)));
        rows.Add(new(Loc.Get("Spec_RamLabel"), $"{Names.Gb(m.RamBytes)} {Loc.Get("Unit_GB")}"));

        // В строке Плата — модель платы с кодом производителя, а модель устройства — в строке Модель,
        // если это не самосборный ПК.
        if (Board(m) is { } board)
            rows.Add(new(Loc.Get("Spec_Board"), board + CodeOf(m.Board)));
        // Laptops always get a Model row. A desktop loses it only when its board is known and the
        // model repeats the board or is missing.
        if (m.Kind == DeviceKind.Laptop || !IsSelfBuiltSafe(m))
            rows.Add(new(Loc.Get("Spec_Model"), Names.Model(m)));
        if (m.Bios is { } bios)
            rows.Add(new(Loc.Get("Spec_Bios"), bios));
        // Null parts are dropped before joining, so a missing build leaves no dangling separator.
        var windows = new Fact(Loc.Get("Fact_Windows"), string.Join(" · ", new[]
        {
            m.Windows, m.WindowsVersion,
            m.WindowsBuild is { } b ? Loc.Format("Spec_Build", b) : null,
        }.Where(x => x is not null)));
        rows.Add(windows);
        return rows;
    }

    // Самосборным считаем только при известной плате.
    private static bool IsSelfBuiltSafe(MachineInfo m) => !Names.IsPlaceholder(m.Board) && IsSelfBuilt(m);

    /// <summary>За названием платы производитель ставит в скобках код своей модели — его и показываем.</summary>
    private static string CodeOf(string board)
    {
        var m = BoardCode().Match(board);
        // The leading space lets the result be appended straight after the board name. It is empty
        // when there is no trailing parenthesised code.
        return m is { Success: true } ? " " + m.Value.Trim() : "";
    }

    // Что идёт в скобках в конце названия платы: код производителя.
    [GeneratedRegex(@"\s*\([^)]*\)\s*$")]
    private static partial Regex BoardCode();

    // Вендоры, которые драйвер пишет в имя карты.
    [GeneratedRegex(@"\b(NVIDIA|GeForce|AMD|ATI|Intel|Corporation)\b", RegexOptions.IgnoreCase)]
    private static partial Regex GpuVendor();

    /// <summary>
    /// Collapses the gaps left where vendor words were cut out.
    /// </summary>
    [GeneratedRegex(@"\s+")]
    private static partial Regex Spaces();
}
