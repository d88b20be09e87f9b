using System.Diagnostics;
using System.Runtime.InteropServices;
using Checkup.Core;

namespace Checkup.Hardware;

public sealed partial class GpuLoad
{
    // The second half of the DirectX 11 device: adapter choice, shader and buffer set-up, dispatches
    // and event queries, all through the COM vtables.
    private sealed partial class Device
    {
        // IDXGIFactory1::EnumAdapters1, IDXGIAdapter1::GetDesc1.
        private const int EnumAdapters1 = 12, GetDesc1 = 10;
        // ID3D11Device.
        private const int CreateBuffer = 3, CreateUnorderedAccessView = 8, CreateComputeShader = 18, CreateQuery = 24;
        // ID3D11DeviceContext.
        private const int End = 28, GetData = 29, Dispatch = 41, CSSetUnorderedAccessViews = 68, CSSetShader = 69, Flush = 111;

        private const uint SoftwareAdapter = 2;          // DXGI_ADAPTER_FLAG_SOFTWARE
        private const int SinkElements = 4096;           // the shader's Sink[id.x & 4095], float4 each
        private static readonly TimeSpan Silence = TimeSpan.FromSeconds(5);

        private static unsafe nint Method(nint obj, int slot) => (*(nint**)obj)[slot];

        /// <summary>
        /// The hardware adapter with the most dedicated memory, so a discrete card wins over the
        /// integrated one; the software rasteriser is skipped. The caller releases the adapter. None
        /// found gives a zero adapter, and Open then asks for the default hardware device.
        /// </summary>
        private static unsafe (nint Adapter, string Name, string AdapterName) PickAdapter()
        {
            var iid = new Guid("770aae78-f26f-4dba-a829-253c83d1b387");   // IID_IDXGIFactory1
            Check(CreateDXGIFactory1(ref iid, out var factory), "DXGI");
            try
            {
                (nint Adapter, string Name, string AdapterName) best = (0, "", "");
                ulong bestMemory = 0;
                for (uint i = 0; ; i++)
                {
                    nint adapter;
                    var enumerate = (delegate* unmanaged<nint, uint, nint*, int>)Method(factory, EnumAdapters1);
                    if (enumerate(factory, i, &adapter) < 0) break;   // DXGI_ERROR_NOT_FOUND: no more adapters
                    AdapterDesc desc;
                    var getDesc = (delegate* unmanaged<nint, AdapterDesc*, int>)Method(adapter, GetDesc1);
                    var ok = getDesc(adapter, &desc) >= 0 && (desc.Flags & SoftwareAdapter) == 0;
                    var memory = (ulong)desc.DedicatedVideoMemory;
                    if (ok && (best.Adapter == 0 || memory > bestMemory))
                    {
                        if (best.Adapter != 0) Marshal.Release(best.Adapter);
                        var description = new string(desc.Description).TrimEnd('\0').Trim();
                        best = (adapter, $"{description} ({memory / 1048576} МБ)", description);
                        bestMemory = memory;
                    }
                    else Marshal.Release(adapter);
                }
                return best;
            }
            finally { Marshal.Release(factory); }
        }

        /// <summary>Compiles the shader and sets up what every dispatch uses: shader, sink buffer and its view, two queries.</summary>
        public unsafe void Prepare(string source)
        {
            var blob = Compile(source);
            try
            {
                nint shader;
                var create = (delegate* unmanaged<nint, nint, nuint, nint, nint*, int>)Method(_device, CreateComputeShader);
                Check(create(_device, Blob.Pointer(blob), Blob.Size(blob), 0, &shader), "шейдер");
                _shader = shader;
            }
            finally { Marshal.Release(blob); }

            // Structured buffer of float4, with unordered access for the shader's writes.
            var bufferDesc = new BufferDesc
            {
                ByteWidth = SinkElements * 16, Usage = 0, BindFlags = 0x80, CpuAccessFlags = 0,
                MiscFlags = 0x40, StructureByteStride = 16,
            };
            nint buffer, uav;
            var createBuffer = (delegate* unmanaged<nint, BufferDesc*, nint, nint*, int>)Method(_device, CreateBuffer);
            Check(createBuffer(_device, &bufferDesc, 0, &buffer), "буфер");
            _buffer = buffer;
            // D3D11_UNORDERED_ACCESS_VIEW_DESC: format unknown, dimension buffer, elements 0..4095.
            var viewDesc = stackalloc uint[5] { 0, 1, 0, SinkElements, 0 };
            var createView = (delegate* unmanaged<nint, nint, uint*, nint*, int>)Method(_device, CreateUnorderedAccessView);
            Check(createView(_device, _buffer, viewDesc, &uav), "представление буфера");
            _uav = uav;

            // D3D11_QUERY_DESC { D3D11_QUERY_EVENT, 0 }: done once the GPU has passed it.
            var queryDesc = stackalloc uint[2] { 0, 0 };
            var createQuery = (delegate* unmanaged<nint, uint*, nint*, int>)Method(_device, CreateQuery);
            for (var i = 0; i < _queries.Length; i++)
            {
                nint query;
                Check(createQuery(_device, queryDesc, &query), "запрос-событие");
                _queries[i] = query;
            }

            var setShader = (delegate* unmanaged<nint, nint, nint, uint, void>)Method(_context, CSSetShader);
            setShader(_context, _shader, 0, 0);
            var views = _uav;
            var setViews = (delegate* unmanaged<nint, uint, uint, nint*, uint*, void>)Method(_context, CSSetUnorderedAccessViews);
            setViews(_context, 0, 1, &views, null);
        }

        /// <summary>One batch: the dispatch, then its event query, flushed so the GPU starts at once.</summary>
        public unsafe void Submit(uint groups, int queryIndex)
        {
            var dispatch = (delegate* unmanaged<nint, uint, uint, uint, void>)Method(_context, Dispatch);
            dispatch(_context, groups, 1, 1);
            var end = (delegate* unmanaged<nint, nint, void>)Method(_context, End);
            end(_context, _queries[queryIndex]);
            var flush = (delegate* unmanaged<nint, void>)Method(_context, Flush);
            flush(_context);
        }

        /// <summary>
        /// Polls the batch's query until the GPU has passed it. False when stopping, when the device
        /// reports an error (removed, reset) or when the GPU stays silent for five seconds.
        /// </summary>
        public unsafe bool Wait(int completedQuery, Func<bool> isStopping)
        {
            var getData = (delegate* unmanaged<nint, nint, void*, uint, uint, int>)Method(_context, GetData);
            var waited = Stopwatch.StartNew();
            while (true)
            {
                var hr = getData(_context, _queries[completedQuery], null, 0, 0);
                if (hr == 0) return true;                        // S_OK: done
                if (hr < 0)
                {
                    Log.Warn($"Нагрузка видеокарты: устройство сообщило ошибку 0x{hr:X8}");
                    return false;
                }
                if (isStopping()) return false;
                if (waited.Elapsed > Silence)
                {
                    Log.Warn($"Нагрузка видеокарты: порция не завершилась за {Silence.TotalSeconds:0} с");
                    return false;
                }
                Thread.Sleep(1);                                 // S_FALSE: still running
            }
        }

        public void Dispose()
        {
            foreach (ref var q in _queries.AsSpan()) Release(ref q);
            Release(ref _uav);
            Release(ref _buffer);
            Release(ref _shader);
            Release(ref _context);
            Release(ref _device);
        }

        private static void Release(ref nint com)
        {
            if (com != 0) Marshal.Release(com);
            com = 0;
        }

        /// <summary>ID3DBlob: GetBufferPointer and GetBufferSize.</summary>
        private static class Blob
        {
            public static unsafe nint Pointer(nint blob) => ((delegate* unmanaged<nint, nint>)Method(blob, 3))(blob);
            public static unsafe nuint Size(nint blob) => ((delegate* unmanaged<nint, nuint>)Method(blob, 4))(blob);
        }
    }
}
