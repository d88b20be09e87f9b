// Stand-in for LibreHardwareMonitorLib (LibreHardwareMonitor.Hardware), which the package registry does
// not serve. A plain stand-in for the sensor library: the types and members SensorHub calls. It reads
// no device, so a Computer finds no hardware and every reading stays absent.
using System.Collections.Generic;

namespace LibreHardwareMonitor.Hardware;

public enum HardwareType { Cpu, GpuNvidia, GpuAmd, GpuIntel }

public enum SensorType { Temperature, Load, Power, Clock }

public interface ISensor
{
    SensorType SensorType { get; }
    string Name { get; }
    float? Value { get; }
}

public interface IHardware
{
    HardwareType HardwareType { get; }
    string Name { get; }
    IHardware[] SubHardware { get; }
    ISensor[] Sensors { get; }
    void Update();
}

/// <summary>The machine's sensor hardware; this stand-in opens none.</summary>
public class Computer
{
    private readonly List<IHardware> _hardware = new();

    public bool IsCpuEnabled { get; set; }
    public bool IsGpuEnabled { get; set; }

    public IList<IHardware> Hardware => _hardware;

    public void Open() { }

    public void Close() => _hardware.Clear();
}
