using System.Collections.Concurrent;
using System.IO;
using System.Text;

namespace Checkup.Core;

/// <summary>
/// Пишет файл в фоновом потоке. Append только ставит строку в очередь и возвращается —
/// зависшая флешка не способна повесить вызывающий поток. Очередь ограничена: когда флешка
/// не справляется, лишние строки отбрасываются. Сколько строк ушло мимо — Dropped.
/// </summary>
public sealed class BackgroundWriter : IDisposable
{
    /// <summary>
    /// Сколько раз пробовать записать пачку.
    /// </summary>
    private const int Attempts = 4;
    private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(250);

    /// <summary>
    /// Наибольшее число строк в очереди.
    /// </summary>
    public const int MaxQueued = 20000;

    private readonly string _path;
    private readonly ConcurrentQueue<string> _queue = new();
    private readonly AutoResetEvent _signal = new(initialState: false);
    private volatile bool _closed;
    private int _pending;
    private int _dropped;

    public BackgroundWriter(string path)
    {
        _path = path;
        // A background thread does not keep the process alive. Call Flush before exit or queued
        // lines are lost.
        new Thread(Loop) { IsBackground = true, Name = "Checkup writer " + Path.GetFileName(path) }.Start();
    }

    public int Dropped => Volatile.Read(ref _dropped);

    /// <summary>
    /// Поставить строку в очередь. Если очередь полна, строка отбрасывается и учитывается в Dropped.
    /// </summary>
    public void Append(string text)
    {
        if (_closed)
            return;
        // _pending counts lines that are neither written nor dropped yet. Flush waits for it to
        // reach zero.
        if (Volatile.Read(ref _pending) >= MaxQueued)
        {
            Interlocked.Increment(ref _dropped);
            return;
        }
        // The counter is raised before the enqueue, so Flush cannot see zero while this line is
        // still waiting.
        Interlocked.Increment(ref _pending);
        _queue.Enqueue(text);
        _signal.Set();
    }

    /// <summary>
    /// Дождаться записи всей очереди, не дольше timeout.
    /// </summary>
    public bool Flush(TimeSpan timeout) =>
        SpinWait.SpinUntil(() => Volatile.Read(ref _pending) == 0, timeout);

    public void Dispose()
    {
        // After this, Append ignores new lines, but the loop still drains what is queued.
        _closed = true;
        _signal.Set();
    }

    private void Loop()
    {
        var batch = new StringBuilder();
        do
        {
            // The one-second timeout rechecks _closed even when no Set arrives.
            _signal.WaitOne(TimeSpan.FromSeconds(1));
            while (!_queue.IsEmpty)
            {
                batch.Clear();
                var lines = 0;
                bool ok;
                try
                {
                    // The batch is closed once it passes 64 KiB. A single line may exceed that.
                    while (batch.Length < 65536 && _queue.TryDequeue(out var line))
                    {
                        batch.Append(line);
                        lines++;
                    }
                    ok = TryWrite(batch.ToString());
                }
                catch (Exception) { ok = false; }
                // A failed batch is counted as dropped as a whole.
                if (!ok)
                    Interlocked.Add(ref _dropped, lines);
                // The counter is lowered only after the batch is written or dropped, so Flush
                // returns only when the work is finished.
                Interlocked.Add(ref _pending, -lines);
            }
        } while (!_closed || !_queue.IsEmpty); // после закрытия очередь дописывается до конца
    }

    private bool TryWrite(string text)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                File.AppendAllText(_path, text, Encoding.UTF8);
                return true;
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                // There are at most 4 attempts 250 ms apart, so up to 750 ms of sleeping per
                // batch. Other exceptions give up at once.
                if (attempt >= Attempts) return false;
                Thread.Sleep(RetryDelay);
                continue;
            }
            catch (Exception) { return false; }
        }
    }
}
