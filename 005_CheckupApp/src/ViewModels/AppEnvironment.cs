using Checkup.Core;

namespace Checkup.App.ViewModels;

/// <summary>The resolved runtime environment.
/// </summary>
public sealed record AppEnvironment(
    bool Demo,
    bool IsAdmin,
    bool CanWrite,
    string MachinesRoot,
    bool DemoNoSensors = false,
    AppSettings? Settings = null,
    string? LicensesFolder = null)
{
}
