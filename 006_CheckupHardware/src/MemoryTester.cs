using System.Diagnostics;
using System.Runtime.InteropServices;
using Checkup.Core;

namespace Checkup.Hardware;

/// <summary>
/// Проверка памяти: занимает свободную оперативную память (закреплённую, чтобы Windows не унесла её
/// в файл подкачки) и гоняет по ней образцы <see cref="MemoryPatterns"/>: записать всё, затем всё
/// сверить — проход за проходом, пока не выйдет время.
/// </summary>
public sealed class MemoryTester : IMemoryTest
{
    /// <summary>Left to Windows and the program itself: the larger of 1 GiB and an eighth of the memory.</summary>
    private const long MinReserve = 1L << 30;
    /// <summary>Less than this set aside is not worth a test.</summary>
    private const long MinTested = 256L << 20;
    private const long BlockBytes = 64L << 20;
    /// <summary>One parallel work item: 16 MiB of cells.</summary>
    private const long SliceBytes = 16L << 20;

    private readonly IReadOnlyList<(nint Address, long Bytes)> _blocks;

    internal MemoryTester(IReadOnlyList<(nint Address, long Bytes)> blocks, long totalBytes)
    {
        _blocks = blocks;
        TestedBytes = blocks.Sum(b => b.Bytes);
        TotalBytes = totalBytes;
    }

    public long TestedBytes { get; }
    public long TotalBytes { get; }

    /// <summary>
    /// Sets aside the free memory less the reserve, in locked 64 MiB blocks, stopping at the first
    /// block Windows refuses. Null when less than 256 MiB could be had.
    /// </summary>
    public static MemoryTester? Allocate()
    {
        var status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf<MemoryStatusEx>() };
        if (!GlobalMemoryStatusEx(ref status)) throw new InvalidOperationException("GlobalMemoryStatusEx: " + Marshal.GetLastWin32Error());
        var total = (long)status.TotalPhys;
        var target = (long)status.AvailPhys - Math.Max(MinReserve, total / 8);
        if (target < MinTested) return null;
        target -= target % BlockBytes;
        // Locked pages count against the working set, so its minimum must hold them all.
        var process = Process.GetCurrentProcess().Handle;
        if (!SetProcessWorkingSetSize(process, (nint)(target + (128L << 20)), (nint)(target + (512L << 20))))
            Log.Warn($"Проверка памяти: рабочий набор не расширен (код {Marshal.GetLastWin32Error()})");
        var blocks = new List<(nint, long)>();
        for (long done = 0; done < target; done += BlockBytes)
        {
            var p = VirtualAlloc(0, (nuint)BlockBytes, MemCommit | MemReserve, PageReadWrite);
            if (p == 0) break;
            if (!VirtualLock(p, (nuint)BlockBytes)) { VirtualFree(p, 0, MemRelease); break; }
            blocks.Add((p, BlockBytes));
        }
        var tester = new MemoryTester(blocks, total);
        Log.Info($"Проверка памяти: занято {tester.TestedBytes / 1048576} МБ из {total / 1048576} МБ, свободно было {(long)status.AvailPhys / 1048576} МБ");
        if (tester.TestedBytes >= MinTested) return tester;
        tester.Dispose();
        return null;
    }

    public Task<MemoryCheck> RunAsync(TimeSpan duration, IProgress<MemoryCheck> progress, CancellationToken cancel) =>
        Task.Run(() => Run(duration, progress, cancel), CancellationToken.None);

    private unsafe MemoryCheck Run(TimeSpan duration, IProgress<MemoryCheck> progress, CancellationToken cancel)
    {
        // Slices carry the index of their first cell across all blocks, so every cell of the whole
        // area gets its own value and two addresses that alias show up as a mismatch.
        var slices = new List<(nint Address, long Cells, ulong First)>();
        ulong index = 0;
        foreach (var (address, bytes) in _blocks)
            for (long offset = 0; offset < bytes; offset += SliceBytes)
            {
                var cells = Math.Min(SliceBytes, bytes - offset) / sizeof(ulong);
                slices.Add((address + (nint)offset, cells, index));
                index += (ulong)cells;
            }
        var options = new ParallelOptions { CancellationToken = cancel, MaxDegreeOfParallelism = Environment.ProcessorCount };
        var watch = Stopwatch.StartNew();
        var passes = 0;
        long errors = 0;
        var logged = false;
        try
        {
            while (watch.Elapsed < duration)
            {
                var pass = passes;
                Parallel.ForEach(slices, options, s =>
                    MemoryPatterns.Fill(new Span<ulong>((void*)s.Address, (int)s.Cells), pass, s.First));
                Parallel.ForEach(slices, options, s =>
                {
                    var bad = MemoryPatterns.Verify(new ReadOnlySpan<ulong>((void*)s.Address, (int)s.Cells), pass, s.First, out var first);
                    if (bad == 0) return;
                    Interlocked.Add(ref errors, bad);
                    if (!logged && first is { } f)
                    {
                        logged = true;
                        Log.Warn($"Проверка памяти: проход {pass + 1}, ошибок в блоке {bad}, первая — ячейка {f.Index}: " +
                                 $"записано {f.Expected:X16}, прочитано {f.Actual:X16}");
                    }
                });
                passes++;
                progress.Report(new MemoryCheck(TestedBytes, TotalBytes, passes, Interlocked.Read(ref errors), watch.Elapsed, false));
            }
            return new MemoryCheck(TestedBytes, TotalBytes, passes, errors, watch.Elapsed, false);
        }
        catch (OperationCanceledException)
        {
            // A cancelled pass does not count; what was found so far stays.
            return new MemoryCheck(TestedBytes, TotalBytes, passes, Interlocked.Read(ref errors), watch.Elapsed, true);
        }
    }

    public void Dispose()
    {
        foreach (var (address, bytes) in _blocks)
        {
            VirtualUnlock(address, (nuint)bytes);
            VirtualFree(address, 0, MemRelease);
        }
    }

    private const uint MemCommit = 0x1000, MemReserve = 0x2000, MemRelease = 0x8000, PageReadWrite = 0x04;

    [StructLayout(LayoutKind.Sequential)]
    private struct MemoryStatusEx
    {
        public uint Length, MemoryLoad;
        public ulong TotalPhys, AvailPhys, TotalPageFile, AvailPageFile, TotalVirtual, AvailVirtual, AvailExtendedVirtual;
    }

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx status);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool SetProcessWorkingSetSize(nint process, nint minimum, nint maximum);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern nint VirtualAlloc(nint address, nuint size, uint type, uint protect);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool VirtualLock(nint address, nuint size);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool VirtualUnlock(nint address, nuint size);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool VirtualFree(nint address, nuint size, uint type);
}
