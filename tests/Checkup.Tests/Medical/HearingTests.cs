/*
 * Checks hearing interpretation: the audiogram averages with their 25 dB limit, and the NIOSH and
 * OSHA threshold shifts from a baseline to a current audiogram. Ears sets each left-ear frequency
 * separately, fixes left 8000 Hz at 60 and gives every right-ear frequency one shared value. The
 * left 8000 Hz value takes no part in any average checked here.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Models.Operations.Audiogram;

namespace Checkup.Tests.Medical;

public class HearingTests
{
    private static AudiogramData Ears(double l500, double l1000, double l2000, double l3000, double l4000, double l6000, double right) => new()
    {
        L_500 = l500, L_1000 = l1000, L_2000 = l2000, L_3000 = l3000, L_4000 = l4000, L_6000 = l6000, L_8000 = 60,
        R_500 = right, R_1000 = right, R_2000 = right, R_3000 = right, R_4000 = right, R_6000 = right, R_8000 = right,
    };

    [Fact]
    public void Audiogram_AveragesSpeechAndHighFrequencies_25dBIsTheLimit()
    {
        // The low average is (10+20+30)/3 = 20 over 500 to 2000 Hz, and the high average is
        // (30+40+50)/3 = 40 over 3000 to 6000 Hz. 20 is within 25, 40 is not, and a right ear at
        // exactly 25 still counts as normal.
        var result = Ears(10, 20, 30, 30, 40, 50, right: 25).Interpret();

        Assert.Equal(20, result.AverageLowFreq_LeftEar, 6);
        Assert.Equal(40, result.AverageHighFreq_LeftEar, 6);
        Assert.True(result.NormalLowFreq_LeftEar);
        Assert.False(result.NormalHighFreq_LeftEar);
        Assert.False(result.IsLeftNormal);
        Assert.True(result.IsRightNormal);
        Assert.Equal("สมรรถภาพการได้ยินผิดปกติ หูซ้ายความถี่สูง", result.SuggestedConclusion);
        Assert.Equal("สมรรถภาพการได้ยินปกติ", Ears(10, 10, 10, 10, 10, 10, right: 10).Interpret().SuggestedConclusion);
    }

    [Fact]
    public void NioshAndOsha_ShiftFromBaseline_OshaAlsoCorrectedForAge()
    {
        var baseline = Ears(10, 10, 10, 10, 10, 10, right: 10);
        var current = Ears(15, 10, 20, 25, 30, 40, right: 10);

        var niosh = new NIOSHResult(baseline, current);
        // NIOSH deltas are current minus baseline at each frequency: 15−10 = 5, 30−10 = 20 and
        // 40−10 = 30.
        Assert.Equal(5, niosh.Delta_L_500);
        Assert.Equal(20, niosh.Delta_L_4000);
        Assert.Equal(30, niosh.Delta_L_6000);
        Assert.Equal(0, niosh.Delta_R_4000);

        // Male, 40 now, baseline 10 years ago at 30: Table F-1 gives 2000/3000/4000 Hz
        // corrections of 6/10/14 at 40 and 4/6/9 at 30.
        var osha = new OSHAResult(Gender.Male, 40.5, 10, current, baseline);
        // The OSHA averages use 2000, 3000 and 4000 Hz: the baseline is 10 and the current is
        // (20+25+30)/3 = 25. Each age-corrected delta is the raw delta less the rise in correction
        // between the two ages: 10−2 = 8, 15−4 = 11 and 20−5 = 15, which average 34/3.
        Assert.Equal(10, osha.Baseline_L_AVG, 6);
        Assert.Equal(25, osha.Current_L_AVG, 6);
        Assert.Equal(15, osha.Delta_L_AVG, 6);
        Assert.Equal(new[] { 10d, 15d, 20d }, new[] { osha.Delta_L_2000, osha.Delta_L_3000, osha.Delta_L_4000 });
        Assert.Equal(new[] { 8d, 11d, 15d }, new[] { osha.DeltaAge_L_2000, osha.DeltaAge_L_3000, osha.DeltaAge_L_4000 });
        Assert.Equal(34 / 3d, osha.DeltaAge_L_AVG, 6);
        Assert.Equal(0 - (6 - 4), osha.DeltaAge_R_2000);

        // Female table, and ages beyond the table use its last row.
        var female = new OSHAResult(Gender.Female, 70, 5, current, baseline);
        // Here the age correction at 4000 Hz nets to zero, leaving the raw delta of 20.
        Assert.Equal(20, female.DeltaAge_L_4000);
    }
}
