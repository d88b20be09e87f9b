namespace Checkup.Core;

/// <summary>
/// Оценка блока. Порядок значим: блоки и группы сортируются по значению — сначала проблемы,
/// потом замечания; всё от <see cref="Info"/> и дальше в группы не входит.
/// </summary>
public enum Status { Problem, Warning, Info, Unchecked, Normal, NotApplicable }

/// <summary>Восемь блоков приёмки — в том порядке, в каком их собирает <see cref="Verdicts.Build"/>.</summary>
public enum BlockKind { Battery, Crashes, Memory, SystemDrive, Cooling, Storage, Startup, Drivers }

/// <summary>Unknown comes first: a machine whose system data was not read.</summary>
public enum DeviceKind { Unknown, Desktop, Laptop }

/// <summary>
/// Какой тест шёл: встроенная нагрузка процессора, видеокарта, процессор с видеокартой,
/// проверка памяти или только запись показаний под чужой нагрузкой.
/// </summary>
public enum TestSource { BuiltIn, Gpu, CpuGpu, Memory, RecordOnly }

/// <summary>Почему стресс-тест закончился.</summary>
public enum StressStop { Completed, User, Autostop, GpuAutostop, SensorLost }

/// <summary>Вывод теста; текст — <c>Verdict_{kind}</c>, строка блока охлаждения — <c>CoolingTest_{kind}</c>.</summary>
public enum TestVerdictKind
{
    CoolingOk, HotButHolds, HotThrottling, PowerLimit, Overheat, Autostop, AutostopHeldClock,
    SensorLost, SensorFrozen, GpuOk, GpuHot, GpuAutostop, GpuLoadFailed, NotVerified, Inconclusive,
}

/// <summary>Почему сторож остановил проверку памяти; None — не останавливал.</summary>
public enum MemoryStopCause { None, Overheat, SensorLost }

/// <summary>Быстрые настройки Windows (<see cref="QuickSettings.All"/>).</summary>
public enum Tweak { DesktopIcons, HighPerformance, NoAds, ExplorerThisPc, NoFastStartup }

/// <summary>
/// Состояние быстрой настройки: не прочитана, выключена, включена программой или уже была
/// включена без неё.
/// </summary>
public enum TweakState { Unavailable, Off, On, AlreadyOn }

/// <summary>Пункты очистки — по одному на значение, в этом порядке.</summary>
public enum CleanupArea { Temp, Updates, Browsers, CrashReports }

/// <summary>Что случилось со служебным файлом машины при чтении.</summary>
public enum MachineFileProblem { None, MovedAside, Unreadable }

/// <summary>Итог сверки файла инструмента с вшитыми хешами.</summary>
public enum ToolCheck { Ok, Mismatch, NotListed }
