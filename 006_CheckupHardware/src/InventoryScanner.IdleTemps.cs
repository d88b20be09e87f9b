using Checkup.Core;

namespace Checkup.Hardware;

public sealed partial class InventoryScanner
{
    /// <summary>
    /// Температуры в простое: процессор и самая горячая видеокарта, через датчики. Первое обновление
    /// датчиков пустое, поэтому два с паузой, как в LiveSensorSource. Нет температуры процессора —
    /// датчиков нет (драйвер не стоит или плата его не пускает).
    /// </summary>
    private static IdleTemps ReadIdleTemps()
    {
        using var hub = new SensorHub(includeGpu: true);
        hub.Update();
        Thread.Sleep(500);
        hub.Update();
        var cpu = hub.ReadCpu();
        var gpu = GpuSensors.Hottest(hub.ReadGpus(), g => g.TempC);
        Log.Info($"Температуры в простое: процессор {cpu?.TempC?.ToString("0.#") ?? "н/д"} ({cpu?.TempSensor ?? "нет датчика"}), " +
                 $"видеокарта {gpu?.TempC?.ToString("0.#") ?? "н/д"} ({gpu?.Name ?? "нет"})");
        return new IdleTemps(cpu?.TempC, gpu?.TempC, cpu?.TempC is not null);
    }
}
