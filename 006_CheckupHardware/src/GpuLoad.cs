/*
 * Loads the GPU by dispatching a DirectX 11 compute shader over and over on a background thread.
 * The constructor opens a probe device only to record the adapter names, and Start refuses to run
 * when none was found. Run opens its own device and alternates two queries so one submission is
 * always in flight while the previous one is awaited. After each wait it doubles or halves the
 * group count to keep each batch near Batch. Any exception or unanswered wait sets Failed, and
 * Stop raises the stop flag and joins the thread.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>Загрузка GPU: вычислительный шейдер DirectX 11, число групп подбирается под длительность порции Batch.</summary>
public sealed partial class GpuLoad : ILoadGenerator, ILoadHealth
{
    private const int Iterations = 1024;      // итераций цикла шейдера
    private const uint MaxGroups = 65535u;    // предел диспетчеризации DirectX 11

    // Длительность одной отправки; держится < сторожевого таймера ОС (TDR, ~2 с): дольше — устройство удаляют
    private static readonly TimeSpan Batch = TimeSpan.FromMilliseconds(40);

    /// <summary>
    /// Written by the worker thread and read by other threads through Failed, hence volatile.
    /// </summary>
    private volatile bool _failed;
    public bool Failed => _failed;

    /// <summary>
    /// Start and Stop swap _thread under this lock, so a second Start while the load is running
    /// returns without creating another thread.
    /// </summary>
    private readonly object _gate = new();
    private Thread? _thread;
    /// <summary>
    /// Checked by the Run loop and by the wait callback, so raising it ends the worker at its next
    /// check.
    /// </summary>
    private volatile bool _stop;

    [DllImport("d3d11.dll")]
    private static extern int D3D11CreateDevice(nint adapter, int driverType, nint software, uint flags,
        nint featureLevels, uint featureLevelCount, uint sdkVersion, out nint device, out int featureLevel, out nint context);

    [DllImport("dxgi.dll")]
    private static extern int CreateDXGIFactory1(ref Guid riid, out nint factory);

    [DllImport("d3dcompiler_47.dll", CharSet = CharSet.Ansi)]
    private static extern int D3DCompile(byte[] source, nuint size, string? sourceName, nint defines, nint include,
        string entryPoint, string target, uint flags1, uint flags2, out nint code, out nint errors);

    public GpuLoad()
    {
        try
        {
            // If Open returns null, Adapter stays null and Start will mark the load as failed.
            using var probe = Device.Open();
            Adapter = probe?.Name;
            AdapterName = probe?.AdapterName;
        }
        catch (Exception ex) when (ex is DllNotFoundException or EntryPointNotFoundException or COMException)
        {
            Log.Warn("Нагрузка видеокарты: DirectX 11 недоступен", ex);
        }
        Log.Info("Нагрузка видеокарты: " + (Adapter ?? "нет подходящей видеокарты (нужен DirectX 11)"));
    }

    public void Start()
    {
        lock (_gate)
        {
            if (_thread is not null) return;
            // With no usable adapter no thread starts, and Failed becomes true so the missing load
            // shows up in health checks.
            if (Adapter is null) { _failed = true; return; }
            _stop = false;
            _thread = new Thread(Run) { IsBackground = true, Name = "Checkup GPU load", Priority = ThreadPriority.AboveNormal };
            _thread.Start();
            ActiveLoads.Register(this);
        }
    }

    public void Stop()
    {
        ActiveLoads.Unregister(this);
        Thread? t;
        // The thread is taken and cleared under the lock, and the join happens outside it, so a
        // new Start is not blocked while the old worker winds down.
        lock (_gate) { t = _thread; _thread = null; _stop = true; }
        // If the worker needs more than three seconds, Stop returns anyway and the background
        // thread exits once it sees _stop.
        t?.Join(TimeSpan.FromSeconds(3));
    }

    public string? Adapter { get; }
    public string? AdapterName { get; }

    private void Run()
    {
        try
        {
            using var dev = Device.Open();
            if (dev is null) { _failed = true; return; }
            // The ITERATIONS placeholder in the shader text becomes 1024 before compiling.
            dev.Prepare(Shader.Replace("ITERATIONS", Iterations.ToString()));

            uint groups = 16;
            long waves = 0;
            // Priming with query 0 means each loop pass always has an earlier submission to wait
            // for.
            dev.Submit(groups, queryIndex: 0);                                  // инвариант: одна запись всегда в полёте
            var submitted = 1;
            var sw = Stopwatch.StartNew();
            while (!_stop)
            {
                dev.Submit(groups, submitted);
                // The wait is on the previous submission's query while the current one runs; after
                // submitting on index 1, it waits on index 0.
                if (!dev.Wait(completedQuery: 1 - submitted, isStopping: () => _stop))
                {
                    if (_stop) break;                                            // отмена внутри ожидания GPU
                    _failed = true;                                              // GPU молчит: нагрузки больше нет
                    break;
                }
                waves++;
                submitted = 1 - submitted;
                var elapsed = sw.Elapsed;
                sw.Restart();
                // A batch under 20 ms doubles the groups, up to 65535, and one over 80 ms halves
                // them, down to 1; starting from 16, five fast batches give 512.
                if (elapsed < Batch / 2) groups = Math.Min(groups * 2, MaxGroups);
                else if (elapsed > Batch * 2 && groups > 1) groups /= 2;
            }
            Log.Info($"Нагрузка видеокарты: остановлена · порций {waves}, последняя — {groups} групп");
        }
        catch (Exception ex)
        {
            _failed = true;
            Log.Error("Нагрузка видеокарты: сбой — нагрузка снята", ex);
        }
    }

    // Устройство DirectX 11: контекст, шейдер, буфер и запросы-события.
    private sealed partial class Device : IDisposable
    {
        private nint _device, _context, _shader, _buffer, _uav;
        private readonly nint[] _queries = new nint[2];

        public string Name { get; private init; } = "";
        public string AdapterName { get; private init; } = "";

        public static unsafe Device? Open()
        {
            var (adapter, name, adapterName) = PickAdapter();
            try
            {
                // Only feature level 11_0 (0xb000) is requested. With an explicit adapter the
                // driver type must be unknown (0); otherwise the hardware driver (1) is used.
                int levelRequested = 0xb000, hr = D3D11CreateDevice(adapter, adapter == nint.Zero ? 1 : 0, 0, 0, (nint)(&levelRequested), 1,
                    7, out nint dev, out _, out nint ctx);
                if (hr < 0 || dev == 0) { Log.Warn($"Нагрузка видеокарты: DirectX 11 не создан на «{name}», код 0x{hr:X8}"); return null; }
                return new Device { _device = dev, _context = ctx, Name = name, AdapterName = adapterName };
            }
            finally
            {
                // The adapter from PickAdapter is released on both the success and the failure
                // path.
                if (adapter != 0) Marshal.Release(adapter);
            }
        }

        private static nint Compile(string source)
        {
            var bytes = Encoding.ASCII.GetBytes(source);
            // Compiles entry point main for compute shader model 5.0 with optimization level 3 (1
            // << 15).
            int hr = D3DCompile(bytes, (nuint)bytes.Length, null, 0, 0, "main", "cs_5_0", (1 << 15), 0, out nint blob, out nint errors);
            if (hr < 0)
            {
                // Compiler error text, if any, goes into the exception, and the error blob is
                // released on both paths.
                string msg = errors != 0 ? Marshal.PtrToStringAnsi(Blob.Pointer(errors)) ?? "" : "";
                if (errors != 0) Marshal.Release(errors);
                throw new COMException("шейдер не собран: " + msg, hr);
            }
            if (errors != 0) Marshal.Release(errors);
            return blob;
        }
        private static void Check(int hr, string what)
        {
            if (hr < 0) throw new COMException("DirectX 11: не создан " + what, hr);
        }

    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private unsafe struct AdapterDesc
    {
        /// <summary>
        /// Field order and sizes must follow the native DXGI_ADAPTER_DESC1 layout.
        /// </summary>
        public fixed char Description[128];
        public uint VendorId, DeviceId, SubSysId, Revision;
        /// <summary>
        /// These fields are pointer-sized like SIZE_T, so the struct layout differs between 32- and
        /// 64-bit processes.
        /// </summary>
        public nuint DedicatedVideoMemory;
        public nuint DedicatedSystemMemory;
        public nuint SharedSystemMemory;
        public uint LuidLow;
        public int LuidHigh;
        public uint Flags;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct BufferDesc
    {
        /// <summary>
        /// Six uints in D3D11_BUFFER_DESC field order.
        /// </summary>
        public uint ByteWidth, Usage, BindFlags, CpuAccessFlags, MiscFlags, StructureByteStride;
    }

    /// <summary>
    /// Each of the 256 threads per group runs eight chained multiply-adds per iteration. The sum is
    /// written to one of 4096 buffer slots so the loop's result is used.
    /// </summary>
    private const string Shader =
@"RWStructuredBuffer<float4> Sink : register(u0);
[numthreads(256, 1, 1)]
void main(uint3 id : SV_DispatchThreadID)
{
    float4 b = float4(0.9999, 1.0001, 0.99995, 1.00005);
    float4 a0 = float4(id.x * 1e-6, 1, 2, 3), a1 = a0 + 1, a2 = a0 + 2, a3 = a0 + 3;
    float4 a4 = a0 + 4, a5 = a0 + 5, a6 = a0 + 6, a7 = a0 + 7;
    [loop] for (int i = 0; i < ITERATIONS; i++)
    {
        a0 = mad(a0, b, a7); a1 = mad(a1, b, a0); a2 = mad(a2, b, a1); a3 = mad(a3, b, a2);
        a4 = mad(a4, b, a3); a5 = mad(a5, b, a4); a6 = mad(a6, b, a5); a7 = mad(a7, b, a6);
    }
    Sink[id.x & 4095] = a0 + a1 + a2 + a3 + a4 + a5 + a6 + a7;
}";
}
