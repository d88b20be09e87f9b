using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Несколько нагрузок одновременно.
/// </summary>
public sealed class CombinedLoad(params ILoadGenerator[] loads) : ILoadGenerator, ILoadHealth
{
    /// <summary>
    /// This is true if any load that reports health has failed; loads without ILoadHealth never
    /// count.
    /// </summary>
    public bool Failed => loads.OfType<ILoadHealth>().Any(l => l.Failed);
    public void Start() { foreach (var l in loads) l.Start(); }

    public void Stop()
    {
        foreach (var l in loads)
            // одна не снявшаяся нагрузка не мешает снять остальные
            try { l.Stop(); }
            catch (Exception ex) { Log.Error("Нагрузка: не снялась", ex); }
    }
}
