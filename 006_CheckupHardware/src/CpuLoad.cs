/*
 * Runs a CPU stress load on one background thread per logical processor until stopped. Each thread
 * spins in a floating-point loop. The loop kernel is picked once per process from AVX/FMA support
 * and the CPU vendor. Start and Stop share a lock, so repeated calls do nothing and a new run can
 * begin once the previous one is cancelled. Start registers the instance with ActiveLoads and Stop
 * unregisters it. Threads poll their run's cancellation token between batches of 200,000 steps.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using Checkup.Core;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

namespace Checkup.Hardware;

public sealed class CpuLoad : ILoadGenerator
{
    /// <summary>
    /// One worker per logical processor, so the load occupies every core the process sees.
    /// </summary>
    public int ThreadCount { get; } = Environment.ProcessorCount;
    /// <summary>
    /// Evaluated once in the static initializer and shared by every instance and thread.
    /// </summary>
    public static LoadKernel Kernel { get; } = ChooseKernel();

    private readonly object _gate = new();
    private CancellationTokenSource? _cts;
    private List<Thread> _threads = [];
    /// <summary>
    /// Each kernel stores its final sum here on exit, giving the loop results a use so the
    /// arithmetic is not discarded.
    /// </summary>
    private static Vector<float> _sink;

    public void Start()
    {
        lock (_gate)
        {
            // A non-null source means a run is active, so a second Start returns without creating
            // more threads.
            if (_cts is not null) return;
            _cts = new CancellationTokenSource();
            // Each thread captures this token, so it still sees cancellation after Stop nulls
            // _cts.
            var token = _cts.Token;
            _threads = Enumerable.Range(0, ThreadCount).Select(i => new Thread(() => Burn(token))
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal,
                Name = $"Checkup load {i}",
            }).ToList();
            _threads.ForEach(t => t.Start());
            ActiveLoads.Register(this);
        }
        Log.Info($"Нагрузка: запущена, потоков {ThreadCount}, цикл {Kernel}");
    }

    public void Stop()
    {
        List<Thread> wait;
        lock (_gate)
        {
            if (_cts is null) return;
            ActiveLoads.Unregister(this);
            _cts.Cancel();
            // Clearing _cts and swapping out the thread list under the lock lets a later Start
            // begin a fresh run.
            _cts = null;
            wait = _threads;
            _threads = [];
        }
        // Joining happens outside the lock, so Start is not blocked while old threads finish their
        // current batch. Each join waits at most two seconds, and a background thread that
        // overruns does not keep the process alive.
        foreach (var t in wait) t.Join(TimeSpan.FromSeconds(2));
        Log.Info("Нагрузка: снята");
    }

    /// Чем греть процессор. Выбирается по набору инструкций и производителю процессора.
    public enum LoadKernel
    {
        /// vmulps + vaddps, двенадцать независимых цепочек.
        MulAdd12,
        /// vfmadd231ps в шести цепочках и vaddps в шести других.
        FmaAdd,
        /// Без AVX (или векторов ≠ 256 бит) — Vector<float>.
        Plain,
    }

    static LoadKernel ChooseKernel()
    {
        // Both vector kernels use 256-bit Vector256 arithmetic, so they also require Vector<float>
        // to have exactly eight lanes.
        if (!Avx.IsSupported || Vector<float>.Count != 8)
            return LoadKernel.Plain;
        // An AMD processor always gets MulAdd12, even when FMA is available.
        return !IsAmd() && Fma.IsSupported ? LoadKernel.FmaAdd : LoadKernel.MulAdd12;
    }

    static bool IsAmd()
    {
        if (!X86Base.IsSupported) return false;
        // CPUID leaf 0 returns the vendor string in EBX, EDX, ECX order, and the three registers
        // are written little-endian into 12 bytes.
        var (_, b, c, d) = X86Base.CpuId(0, 0);
        Span<byte> id = stackalloc byte[12];
        System.Buffers.Binary.BinaryPrimitives.TryWriteInt32LittleEndian(id, b);
        System.Buffers.Binary.BinaryPrimitives.TryWriteInt32LittleEndian(id[4..], d);
        System.Buffers.Binary.BinaryPrimitives.TryWriteInt32LittleEndian(id[8..], c);
        return new string(System.Text.Encoding.ASCII.GetString(id)) == "AuthenticAMD";
    }

    static void Burn(CancellationToken ct)
    {
        switch (Kernel)
        {
            case LoadKernel.MulAdd12: BurnMulAdd(ct); break;
            case LoadKernel.FmaAdd: BurnFmaAdd(ct); break;
            default: BurnPlain(ct); break;
        }
    }

    /// 12 аккумуляторов, и в каждом сложение следует за умножением.
    /// Множитель близок к 1 и добавка мала: иначе float уходит в бесконечность, а умножение
    /// бесконечности работает за константу и греет слабее.
    static void BurnMulAdd(CancellationToken ct)
    {
        // The update x → 0.9999x + 0.0001 has its fixed point at 1, so the start values 1 to 12
        // decay towards 1 and stay finite; for example, 12 becomes 11.9989 after one step.
        var a = Vector256.Create(0.9999f);
        var b = Vector256.Create(0.0001f);
        var c = Vector256.Create(1f);
        var d = c * 2; var e = c * 3; var f = c * 4; var g = c * 5;
        var h = c * 6; var i = c * 7; var j = c * 8; var k = c * 9;
        var l = c * 10; var m = c * 11; var n = c * 12;
        while (!ct.IsCancellationRequested)
        {
            // Cancellation is checked only between batches of this size, which bounds how long
            // Stop waits.
            for (var step = 0; step < 200_000; step++)
            {
                // Each accumulator depends only on its own previous value, so the twelve chains
                // can be in flight at once.
                c = Avx.Add(Avx.Multiply(c, a), b);
                d = Avx.Add(Avx.Multiply(d, a), b);
                e = Avx.Add(Avx.Multiply(e, a), b);
                f = Avx.Add(Avx.Multiply(f, a), b);
                g = Avx.Add(Avx.Multiply(g, a), b);
                h = Avx.Add(Avx.Multiply(h, a), b);
                i = Avx.Add(Avx.Multiply(i, a), b);
                j = Avx.Add(Avx.Multiply(j, a), b);
                k = Avx.Add(Avx.Multiply(k, a), b);
                l = Avx.Add(Avx.Multiply(l, a), b);
                m = Avx.Add(Avx.Multiply(m, a), b);
                n = Avx.Add(Avx.Multiply(n, a), b);
            }
        }
        _sink = (c + d + e + f + g + h + i + j + k + l + m + n).AsVector();
    }

    /// Шесть цепочек через MultiplyAdd и шесть через векторное Avx.Add,
    /// чтобы были заняты и умножение, и сложение.
    static void BurnFmaAdd(CancellationToken ct)
    {
        var a = Vector256.Create(0.9999f);
        var b = Vector256.Create(0.0001f);
        // This adds 0.0000001 per step, so the add-only chains grow very slowly.
        var increment = Vector256.Create(0.0000001f);
        var c = Vector256.Create(1f);
        var d = c * 2; var e = c * 3; var f = c * 4; var g = c * 5; var h = c * 6;
        // The add-only chains start from the same values, 1 to 6, as the FMA chains.
        var i = c; var j = d; var k = e; var l = f; var m = g; var n = h;
        while (!ct.IsCancellationRequested)
        {
            for (var step = 0; step < 200_000; step++)
            {
                c = Fma.MultiplyAdd(c, a, b);  i = Avx.Add(i, increment);
                d = Fma.MultiplyAdd(d, a, b);  j = Avx.Add(j, increment);
                e = Fma.MultiplyAdd(e, a, b);  k = Avx.Add(k, increment);
                f = Fma.MultiplyAdd(f, a, b);  l = Avx.Add(l, increment);
                g = Fma.MultiplyAdd(g, a, b);  m = Avx.Add(m, increment);
                h = Fma.MultiplyAdd(h, a, b);  n = Avx.Add(n, increment);
            }
        }
        _sink = (c + d + e + f + g + h + i + j + k + l + m + n).AsVector();
    }

    /// Без AVX: векторное умножение и сложение по восьми цепочкам.
    static void BurnPlain(CancellationToken ct)
    {
        var a = new Vector<float>(0.9999f);
        var b = new Vector<float>(0.0001f);

        // The lane count follows Vector<float>.Count on this machine, with eight accumulators.
        var c = Vector<float>.One;
        var d = c * 2; var e = c * 3; var f = c * 4; var g = c * 5; var h = c * 6;
        var i = c * 7; var j = c * 8;

        while (!ct.IsCancellationRequested)
        {
            for (var step = 0; step < 200_000; step++)
            {
                c = c * a + b;
                d = d * a + b;
                e = e * a + b;
                f = f * a + b;
                g = g * a + b;
                h = h * a + b;
                i = i * a + b;
                j = j * a + b;
            }
        }
        _sink = c + d + e + f + g + h + i + j;
    }
}
