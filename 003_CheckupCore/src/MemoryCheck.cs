/*
 * Records a memory test's result: bytes covered, passes, error count, duration and why it stopped.
 */
namespace Checkup.Core;

/// <summary>Итог проверки памяти.</summary>
public sealed record MemoryCheck(long TestedBytes, long TotalBytes, int Passes, long Errors,
    TimeSpan Elapsed, bool Stopped,
    MemoryStopCause Cause = MemoryStopCause.None, double? CauseTemp = null, double? CauseLimit = null)
{
    /// <summary>
    /// True as soon as even one cell mismatched.
    /// </summary>
    public bool HasErrors => Errors > 0;
}
