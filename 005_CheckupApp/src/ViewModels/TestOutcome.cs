using Checkup.Core;

namespace Checkup.App.ViewModels;

/// <summary>
/// Was der Prüflauf herausgebracht hat.
/// </summary>
public sealed record TestOutcome(
    StressStop Stop,
    IReadOnlyList<TestSample> Samples,
    TestVerdict Verdict,
    double TjMax,
    TestVerdict? GpuVerdict = null);
