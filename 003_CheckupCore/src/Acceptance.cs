namespace Checkup.Core;

/// <summary>
/// Итог приёмки: что за машина, сколько шла проверка и блоки по порядку.
/// </summary>
/// <param name="Hardware">Строки карточки (<see cref="MachineSummary.Parts"/>).</param>
/// <param name="Specs">Характеристики (<see cref="MachineSummary.Specs"/>).</param>
public sealed record AcceptanceResult(
    DeviceKind DeviceKind,
    string Model,
    string Cpu,
    string Ram,
    string Windows,
    TimeSpan ScanTime,
    IReadOnlyList<AcceptanceBlock> Blocks,
    IReadOnlyList<string>? Hardware = null,
    IReadOnlyList<Fact>? Specs = null);

/// <summary>Порядок блоков на экране.</summary>
public static class AcceptanceOrder
{
    /// <summary>
    /// Сначала проблемы, потом замечания и остальное по <see cref="Status"/>; внутри одной оценки
    /// блоки остаются в порядке сборки.
    /// </summary>
    public static IReadOnlyList<AcceptanceBlock> Sort(IEnumerable<AcceptanceBlock> blocks) =>
        blocks.OrderBy(b => b.Status).ToList();
}

/// <summary>Износ батареи.</summary>
public static class BatteryHealth
{
    /// <summary>
    /// Полная ёмкость к паспортной: 45 000 из 50 000 мВт·ч — 0.9. Нулевые и отрицательные
    /// ёмкости — мусор прошивки, тогда <c>null</c>.
    /// </summary>
    public static double? Ratio(long designedMWh, long fullMWh) =>
        designedMWh > 0 && fullMWh > 0 ? (double)fullMWh / designedMWh : null;
}
