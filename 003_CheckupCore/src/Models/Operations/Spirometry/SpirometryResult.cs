using Checkup.Core.Entities;
using Checkup.Core.Helper;
using System;

namespace Checkup.Core.Models.Operations.Spirometry
{
    /// <summary>
    /// Compares spirometry values with the values predicted for the person's sex, age and height,
    /// by the NHANES III reference equations (Hankinson, Odencrantz and Fedan, Am J Respir Crit
    /// Care Med 1999;159:179-187, Caucasian coefficients):
    /// predicted = b0 + b1·age + b2·age² + b3·height², height in cm, volumes in L, PEF in L/s.
    /// Ratios (FEV1/FVC and every *_PercentPredicted) are fractions, so 0.8 is 80 %.
    /// </summary>
    public class SpirometryResult
    {
        public double PredictFEV1 { get; }
        public double PredictFVC { get; }
        public double PredictFEV1_FVC { get; }
        public double PredictFEF25_75 { get; }
        public double PredictPEF { get; }

        public double FEV1_PercentPredicted { get; }
        public double FVC_PercentPredicted { get; }
        public double FEV1_FVC_PercentPredicted { get; }
        public double FEF25_75_PercentPredicted { get; }
        public double PEF_PercentPredicted { get; }

        /// <summary>
        /// Obstruction when FEV1/FVC is under 0.70, mixed when FVC is also under 80 % of predicted,
        /// restriction when only FVC is, small airway disease when only FEF25-75 is under 65 %.
        /// Unknown when the values cannot be read (no FVC, age or height).
        /// </summary>
        public LungFunctionTestResult Result { get; }

        public string SuggestedConclusion => Result.GetEnumDescription();

        public SpirometryResult(Gender gender, double age, double heightCm, double fev1, double fvc, double fev1_fvc, double fef25_75, double pef)
        {
            var h2 = heightCm * heightCm;
            var a2 = age * age;
            if (gender == Gender.Male)
            {
                var adult = age >= 20;
                PredictFEV1 = adult ? 0.5536 - 0.01303 * age - 0.000172 * a2 + 0.00014098 * h2
                                    : -0.7453 - 0.04106 * age + 0.004477 * a2 + 0.00014098 * h2;
                PredictFVC = adult ? -0.1933 + 0.00064 * age - 0.000269 * a2 + 0.00018642 * h2
                                   : -0.2584 - 0.20415 * age + 0.010133 * a2 + 0.00018642 * h2;
                PredictPEF = adult ? 1.0523 + 0.08272 * age - 0.001301 * a2 + 0.00024962 * h2
                                   : -0.5962 - 0.12357 * age + 0.013135 * a2 + 0.00024962 * h2;
                PredictFEF25_75 = adult ? 2.7006 - 0.04995 * age + 0.00010345 * h2
                                        : -1.0863 + 0.13939 * age + 0.00010345 * h2;
                PredictFEV1_FVC = (88.066 - 0.2066 * age) / 100;
            }
            else
            {
                var adult = age >= 18;
                PredictFEV1 = adult ? 0.4333 - 0.00361 * age - 0.000194 * a2 + 0.00011496 * h2
                                    : -0.8710 + 0.06537 * age + 0.00011496 * h2;
                PredictFVC = adult ? -0.3560 + 0.01870 * age - 0.000382 * a2 + 0.00014815 * h2
                                   : -1.2082 + 0.05916 * age + 0.00014815 * h2;
                PredictPEF = adult ? 0.9267 + 0.06929 * age - 0.001035 * a2 + 0.00018623 * h2
                                   : -3.6181 + 0.60644 * age - 0.016846 * a2 + 0.00018623 * h2;
                PredictFEF25_75 = adult ? 2.3670 - 0.01904 * age - 0.000200 * a2 + 0.00006982 * h2
                                        : -2.5284 + 0.52490 * age - 0.015309 * a2 + 0.00006982 * h2;
                PredictFEV1_FVC = (90.809 - 0.2125 * age) / 100;
            }

            FEV1_PercentPredicted = fev1 / PredictFEV1;
            FVC_PercentPredicted = fvc / PredictFVC;
            FEV1_FVC_PercentPredicted = fev1_fvc / PredictFEV1_FVC;
            FEF25_75_PercentPredicted = fef25_75 / PredictFEF25_75;
            PEF_PercentPredicted = pef / PredictPEF;

            if (fvc <= 0 || age <= 0 || heightCm <= 0 || double.IsNaN(fev1_fvc))
                Result = LungFunctionTestResult.Unknown;
            else if (fev1_fvc < 0.7)
                Result = FVC_PercentPredicted < 0.8 ? LungFunctionTestResult.Mix : LungFunctionTestResult.Obstruction;
            else if (FVC_PercentPredicted < 0.8)
                Result = LungFunctionTestResult.Restriction;
            else if (FEF25_75_PercentPredicted < 0.65)
                Result = LungFunctionTestResult.SmallAirway;
            else
                Result = LungFunctionTestResult.Normal;
        }
    }
}
