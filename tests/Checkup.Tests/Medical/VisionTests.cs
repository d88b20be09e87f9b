/*
 * Checks colour-vision plate scoring, occupational vision screening by job class, and visual
 * acuity rules. Plates builds an IshiharaResult from three parts: fifteen answers in one
 * space-separated string, the answers to plates 16 and 17, and verdicts for the line plates. Eyes
 * gives every job the same acuity and depth, so only the job class changes the outcome. The acuity
 * test shows a second set of readings taking over from the first.
 */
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Models.Operations.Vision;

namespace Checkup.Tests.Medical;

public class VisionTests
{
    /// <summary>
    /// The fifteen answers are split on single spaces, and plates 16 and 17 are appended whole,
    /// keeping any parentheses. p20 and p22 each fill two adjacent constructor slots.
    /// </summary>
    private static IshiharaResult Plates(string plate1To15, string plate16, string plate17,
        IshiharaInterpretation p18 = IshiharaInterpretation.Normal, IshiharaInterpretation p19 = IshiharaInterpretation.Indefinite,
        IshiharaInterpretation p20 = IshiharaInterpretation.Normal, IshiharaInterpretation p22 = IshiharaInterpretation.Normal,
        IshiharaInterpretation p24 = IshiharaInterpretation.Indefinite) =>
        new(p18, p19, p20, p20, p22, p22, p24, plate1To15.Split(' ').Append(plate16).Append(plate17).ToArray());

    [Fact]
    public void IshiharaData_AsPreset_IsNormalOnBothPlateSets()
    {
        var result = new IshiharaData().Interpret();

        Assert.Equal(IshiharaInterpretation.Normal, result.InterpretNumberPlates());
        Assert.Equal(IshiharaInterpretation.Normal, result.InterpretXPlates());
    }

    [Fact]
    public void IshiharaScoring_RedGreen_Total_Deception()
    {
        const string redGreen = "12 3 70 2 5 17 21 x x x x x x 5 45";
        // With the same red-green answers, the parentheses on plates 16 and 17 pick the type.
        // Around the first digit gives protanomaly, around the second gives deuteranomaly, and
        // none gives unspecified.
        Assert.Equal(IshiharaInterpretation.RedGreenDeficiencies_MildProtanomaly, Plates(redGreen, "(2)6", "(4)2").InterpretNumberPlates());
        Assert.Equal(IshiharaInterpretation.RedGreenDeficiencies_MildDeuteranomaly, Plates(redGreen, "2(6)", "4(2)").InterpretNumberPlates());
        Assert.Equal(IshiharaInterpretation.RedGreenDeficiencies_Unspecified, Plates(redGreen, "26", "42").InterpretNumberPlates());

        // Reading only the first plate gives total colour blindness.
        Assert.Equal(IshiharaInterpretation.TotalColorBlindness, Plates("12 x x x x x x x x x x x x x x", "x", "x").InterpretNumberPlates());
        // Missing the first plate while reading the rest as normal gives Deception.
        Assert.Equal(IshiharaInterpretation.Deception, Plates("x 8 29 5 3 15 74 6 45 5 7 16 73 x x", "26", "42").InterpretNumberPlates());
        // Normal count but plates 16/17 disagree.
        Assert.Equal(IshiharaInterpretation.Discrepency, Plates("12 8 29 5 3 15 74 6 45 5 7 16 73 x x", "6", "42").InterpretNumberPlates());

        const string normal = "12 8 29 5 3 15 74 6 45 5 7 16 73 x x";
        var rgLines = Plates(normal, "26", "42", p18: IshiharaInterpretation.RedGreenDeficiencies_Protanomaly,
            p19: IshiharaInterpretation.RedGreenDeficiencies_Unspecified, p20: IshiharaInterpretation.ColorBlindness_Unspecified,
            p22: IshiharaInterpretation.RedGreenDeficiencies_Unspecified);
        // The specific protanomaly reading on plate 18 wins over the unspecified readings on the
        // other line plates.
        Assert.Equal(IshiharaInterpretation.RedGreenDeficiencies_Protanomaly, rgLines.InterpretXPlates());
        var totalLines = Plates(normal, "26", "42", p18: IshiharaInterpretation.TotalColorBlindness,
            p20: IshiharaInterpretation.ColorBlindness_Unspecified, p22: IshiharaInterpretation.TotalColorBlindness);
        Assert.Equal(IshiharaInterpretation.TotalColorBlindness, totalLines.InterpretXPlates());
        // A Deception reading on p24 alone gives Deception. Changing p19 from its Indefinite
        // default to Normal gives Discrepency.
        Assert.Equal(IshiharaInterpretation.Deception, Plates(normal, "26", "42", p24: IshiharaInterpretation.Deception).InterpretXPlates());
        Assert.Equal(IshiharaInterpretation.Discrepency, Plates(normal, "26", "42", p19: IshiharaInterpretation.Normal).InterpretXPlates());
    }

    private static OccupationalVisionData Eyes(JobClassification job) => new()
    {
        JobClassification = job,
        Far_BionocularVisualAcuity = "20/25", Far_LeftVisualAcuity = "20/25", Far_RightVisualAcuity = "20/25",
        Near_BionocularVisualAcuity = "20/20", Near_LeftVisualAcuity = "20/20", Near_RightVisualAcuity = "20/20",
        DepthPerception = 60,
    };

    [Fact]
    public void OccupationalVision_SameEyes_FitClerk_ButNotDriver()
    {
        var clerk = Eyes(JobClassification.Clercrical).Interpret();
        var driver = Eyes(JobClassification.VehicleOperator).Interpret();

        Assert.Equal("ผ่านเกณฑ์", clerk.SuggestedConclusion);
        Assert.Equal("ไม่ผ่านเกณฑ์", driver.SuggestedConclusion);
        // Among the checked items, the driver fails on depth perception alone.
        Assert.False(driver.Is_Depth_Pass);
        Assert.True(driver.Is_FarBinoVA_Pass && driver.Is_NearBinoVA_Pass && driver.Is_Fusion_Pass);
    }

    [Fact]
    public void OccupationalVision_Rules_ColourImagesAcuityAndPhoria()
    {
        var data = Eyes(JobClassification.Clercrical);
        // Turning off Image3_2 flags protanomaly only, 20/40 fails the far left eye, and a
        // vertical phoria of −1 fails, so the clerk now fails overall.
        data.ColorVision_Image3_2 = false;
        data.Far_LeftVisualAcuity = "20/40";
        data.VerticalPhoria = -1;

        var result = data.Interpret();

        Assert.True(result.Is_Protanomaly);
        Assert.False(result.Is_Deuteranomaly || result.Is_Tritanomaly);
        Assert.False(result.Is_FarLeftVA_Pass);
        Assert.True(result.Is_FarRightVA_Pass);
        Assert.False(result.Is_VerticalPhoria_Pass);
        Assert.Equal("ไม่ผ่านเกณฑ์", result.SuggestedConclusion);
    }

    [Fact]
    public void VisualAcuity_EachEyeNeeds20Over30_OnTheLastTestTaken()
    {
        // Each eye needs 20/30 or better, so 20/40 on the left fails.
        var data = new VisualAcuityData { Test1_RightEye = "20/20", Test1_LeftEye = "20/40", Test1_BothEye = "20/20" };

        var first = data.Interpret();
        Assert.False(first.IsNormal);
        Assert.Equal("สายตาข้างซ้ายผิดปกติ", first.SuggestConclusion);

        // Once Test2 readings exist they replace Test1. 6/9 is read as a ratio equal to 20/30, so
        // it passes.
        data.Test2_RightEye = "6/6";
        data.Test2_LeftEye = "6/9";
        var corrected = data.Interpret();
        Assert.True(corrected.IsNormal);
        Assert.Equal("สายตาปกติ", corrected.SuggestConclusion);

        // A non-numeric CF reading makes that eye not normal.
        Assert.False(new VisualAcuityData { Test1_RightEye = "CF", Test1_LeftEye = "20/200" }.Interpret().IsRightNormal);
    }
}
