namespace Checkup.Hardware;

/// <summary>Диск: имя, тип и сведения.</summary>
public sealed record SmartDevice(string Name, string Type, string Info);
