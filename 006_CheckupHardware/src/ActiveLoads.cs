using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Нагрузки, которые сейчас работают. Программа, закрывшаяся или упавшая посреди теста, снимает их
/// сама: видеокарта не остаётся под шейдером, процессор — под потоками нагрузки.
/// </summary>
public static class ActiveLoads
{
    private static readonly object Gate = new();
    private static readonly HashSet<ILoadGenerator> Running = [];
    private static bool _hooked;

    public static void Register(ILoadGenerator load)
    {
        lock (Gate)
        {
            Running.Add(load);
            if (_hooked) return;
            _hooked = true;
        }
        AppDomain.CurrentDomain.ProcessExit += (_, _) => StopAll("выход из программы");
        AppDomain.CurrentDomain.UnhandledException += (_, _) => StopAll("сбой программы");
    }

    public static void Unregister(ILoadGenerator load)
    {
        lock (Gate) Running.Remove(load);
    }

    private static void StopAll(string why)
    {
        ILoadGenerator[] loads;
        lock (Gate) loads = Running.ToArray();
        if (loads.Length == 0) return;
        Log.Warn($"Нагрузка: {why} — снимаю незавершённые ({loads.Length})");
        // Stop unregisters each load, and one that fails must not keep the rest running.
        foreach (var l in loads)
            try { l.Stop(); }
            catch (Exception ex) { Log.Error("Нагрузка: не снялась", ex); }
    }
}
