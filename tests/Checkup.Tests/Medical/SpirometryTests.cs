/*
 * Checks spirometry predictions for a 40-year-old, 175 cm man, and the female prediction through
 * the SpirometryResult constructor. It also checks the conclusion drawn from FEV1, FVC and
 * FEF25–75. The theory covers each conclusion class, and all zeros give Unknown.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Models.Operations.Spirometry;

namespace Checkup.Tests.Medical;

public class SpirometryTests
{
    [Fact]
    public void Spirometry_PredictsByNhanesIII_AndConcludesNormal()
    {
        var data = new SpirometryData { FEV1 = 4.0, FVC = 5.0, FEF25_75 = 4.0, PEF = 9.5 };

        var result = data.Interpret(Gender.Male, 40, 175);

        Assert.Equal(4.07471, result.PredictFEV1, 4);
        Assert.Equal(5.11101, result.PredictFVC, 4);
        Assert.Equal(0.79802, result.PredictFEV1_FVC, 4);
        // Percent predicted is a fraction, not a percentage: 5.0 / 5.111 ≈ 0.978.
        Assert.Equal(5.0 / 5.1110, result.FVC_PercentPredicted, 3);
        Assert.Equal(LungFunctionTestResult.Normal, result.Result);
        Assert.Equal("ปกติ", result.SuggestedConclusion);

        var female = new SpirometryResult(Gender.Female, 40, 160, 2.9, 3.6, 2.9 / 3.6, 3, 6);
        Assert.Equal(2.92148, female.PredictFEV1, 4);
        Assert.Equal(3.57344, female.PredictFVC, 4);
    }

    [Theory]
    [InlineData(2.8, 4.5, 4.0, LungFunctionTestResult.Obstruction)]
    [InlineData(2.5, 3.8, 4.0, LungFunctionTestResult.Mix)]
    [InlineData(3.5, 3.8, 4.0, LungFunctionTestResult.Restriction)]
    [InlineData(4.0, 5.0, 2.0, LungFunctionTestResult.SmallAirway)]
    [InlineData(0.0, 0.0, 0.0, LungFunctionTestResult.Unknown)]
    public void Spirometry_Conclusion(double fev1, double fvc, double fef, LungFunctionTestResult expected)
    {
        // PEF is held at 9, so only the three varied measures move the result.
        var data = new SpirometryData { FEV1 = fev1, FVC = fvc, FEF25_75 = fef, PEF = 9 };

        Assert.Equal(expected, data.Interpret(Gender.Male, 40, 175).Result);
    }
}
