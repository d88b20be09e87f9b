namespace Checkup.Core;

/// <summary>
/// Пункт автозагрузки.
/// </summary>
public sealed record StartupEntry(string Name, string Location, bool Enabled);
