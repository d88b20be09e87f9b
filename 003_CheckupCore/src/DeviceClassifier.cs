namespace Checkup.Core;

/// <summary>
/// Whether a machine is a laptop, and whether a device is its network controller.
/// Pure decisions with no system access.
/// </summary>
public static class DeviceClassifier
{
	/// <summary>
	/// A laptop if it has a battery or a chassis type that is a portable form factor;
	/// a desktop otherwise.
	/// </summary>
	public static DeviceKind Classify(bool hasBattery, IEnumerable<int> chassisTypes) =>
		hasBattery || chassisTypes.Any(LaptopChassis.Contains) ? DeviceKind.Laptop : DeviceKind.Desktop;

	/// <summary>ChassisType values for the portable form factors, from the SMBIOS enclosure codes.</summary>
	private static readonly HashSet<int> LaptopChassis = [8, 9, 10, 14, 30, 31, 32];

	/// <summary>
	/// Whether a device is a network controller  -  its class is Net or a hardware id names
	/// class code CC_02  -  on a physical bus (PCI, USB, SDIO or PCMCIA), which keeps software
	/// instances out of the count.
	/// </summary>
	public static bool IsNetworkController(string? pnpClass, IReadOnlyList<string> hardwareIds) =>
		(string.Equals(pnpClass, "Net", StringComparison.OrdinalIgnoreCase)
		|| hardwareIds.Any(id => id.Contains("CC_02", StringComparison.OrdinalIgnoreCase)))
			&& hardwareIds.Any(id => PhysicalBuses.Any(bus => id.StartsWith(bus, StringComparison.OrdinalIgnoreCase)));

	/// <summary>
	/// The trailing backslash makes each entry a whole bus prefix, so an id starting "USBPRINT\"
	/// does not count as USB.
	/// </summary>
	private static readonly string[] PhysicalBuses = [@"PCI\", @"USB\", @"SDIO\", @"PCMCIA\"];
}
