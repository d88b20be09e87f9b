using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Audiogram;
using System;

namespace Checkup.Core.Models.Operations.Audiogram
{
    /// <summary>
    /// OSHA standard threshold shift (29 CFR 1910.95(g)(10)): the change of the 2000, 3000 and
    /// 4000 Hz average from the baseline, 10 dB or more in either ear. DeltaAge_* take away the
    /// presbycusis expected between the two ages (Appendix F, tables F-1 and F-2).
    /// </summary>
    public class OSHAResult
    {
        /// <summary>
        /// Means of 2000, 3000 and 4000 Hz only, the band the shift is judged on.
        /// </summary>
        public double Baseline_L_AVG { get; }
        public double Baseline_R_AVG { get; }
        public double Current_L_AVG { get; }
        public double Current_R_AVG { get; }

        public double Delta_L_2000 { get; }
        public double Delta_L_3000 { get; }
        public double Delta_L_4000 { get; }
        public double Delta_L_AVG { get; }
        public double Delta_R_2000 { get; }
        public double Delta_R_3000 { get; }
        public double Delta_R_4000 { get; }
        public double Delta_R_AVG { get; }

        public double DeltaAge_L_2000 { get; }
        public double DeltaAge_L_3000 { get; }
        public double DeltaAge_L_4000 { get; }
        public double DeltaAge_L_AVG { get; }
        public double DeltaAge_R_2000 { get; }
        public double DeltaAge_R_3000 { get; }
        public double DeltaAge_R_4000 { get; }
        public double DeltaAge_R_AVG { get; }

        /// <summary>
        /// age is the age now; the baseline was taken yearsBetween years earlier.
        /// </summary>
        public OSHAResult(Gender gender, double age, double yearsBetween, AudiogramData current, AudiogramData baseline)
        {
            // The argument order is current before baseline, the reverse of NIOSHResult; swapping
            // them flips every sign.
            Baseline_L_AVG = (baseline.L_2000 + baseline.L_3000 + baseline.L_4000) / 3;
            Baseline_R_AVG = (baseline.R_2000 + baseline.R_3000 + baseline.R_4000) / 3;
            Current_L_AVG = (current.L_2000 + current.L_3000 + current.L_4000) / 3;
            Current_R_AVG = (current.R_2000 + current.R_3000 + current.R_4000) / 3;

            Delta_L_2000 = current.L_2000 - baseline.L_2000;
            Delta_L_3000 = current.L_3000 - baseline.L_3000;
            Delta_L_4000 = current.L_4000 - baseline.L_4000;
            // The difference of the two averages equals the mean of the three per-frequency deltas
            // above.
            Delta_L_AVG = Current_L_AVG - Baseline_L_AVG;
            Delta_R_2000 = current.R_2000 - baseline.R_2000;
            Delta_R_3000 = current.R_3000 - baseline.R_3000;
            Delta_R_4000 = current.R_4000 - baseline.R_4000;
            Delta_R_AVG = Current_R_AVG - Baseline_R_AVG;

            // Any gender other than Female takes the male table.
            var table = gender == Gender.Female ? FemaleAgeCorrection : MaleAgeCorrection;
            // The age correction is the row for the age now minus the row for the baseline age.
            // For example, a male aged 45 with 10 years between uses rows 25 {7,13,18} and 15
            // {5,8,11}, which gives 2, 5 and 7 dB.
            var now = table[Row(age)];
            // Both ages are clamped by Row. When both are at or under 20, or both at or over 60,
            // the correction is zero. Row always returns 0 to 40, within the 41 rows.
            var then = table[Row(age - yearsBetween)];

            // The same correction is taken from both ears. With left deltas of 5, 10 and 15 and
            // the example above, this gives 3, 5 and 8.
            DeltaAge_L_2000 = Delta_L_2000 - (now[0] - then[0]);
            DeltaAge_L_3000 = Delta_L_3000 - (now[1] - then[1]);
            DeltaAge_L_4000 = Delta_L_4000 - (now[2] - then[2]);
            // This is averaged from the corrected deltas, so in the example it is 16 / 3, about
            // 5.33. It is not derived from Delta_L_AVG.
            DeltaAge_L_AVG = (DeltaAge_L_2000 + DeltaAge_L_3000 + DeltaAge_L_4000) / 3;
            DeltaAge_R_2000 = Delta_R_2000 - (now[0] - then[0]);
            DeltaAge_R_3000 = Delta_R_3000 - (now[1] - then[1]);
            DeltaAge_R_4000 = Delta_R_4000 - (now[2] - then[2]);
            DeltaAge_R_AVG = (DeltaAge_R_2000 + DeltaAge_R_3000 + DeltaAge_R_4000) / 3;
        }

        /// <summary>
        /// Whole years of age; the tables run from "20 or younger" to "60 or older".
        /// </summary>
        static int Row(double age) => Math.Clamp((int)Math.Floor(age), 20, 60) - 20;

        /// <summary>
        /// Table F-1, males, ages 20 to 60: correction in dB at 2000, 3000 and 4000 Hz.
        /// </summary>
        static readonly int[][] MaleAgeCorrection =
        {
            new[] { 3, 4, 5 }, new[] { 3, 4, 5 }, new[] { 3, 4, 5 }, new[] { 3, 4, 6 }, new[] { 3, 5, 6 },
            new[] { 3, 5, 7 }, new[] { 4, 5, 7 }, new[] { 4, 6, 7 }, new[] { 4, 6, 8 }, new[] { 4, 6, 8 },
            new[] { 4, 6, 9 }, new[] { 4, 7, 9 }, new[] { 5, 7, 10 }, new[] { 5, 7, 10 }, new[] { 5, 8, 11 },
            new[] { 5, 8, 11 }, new[] { 5, 9, 12 }, new[] { 6, 9, 12 }, new[] { 6, 9, 13 }, new[] { 6, 10, 14 },
            new[] { 6, 10, 14 }, new[] { 6, 10, 14 }, new[] { 7, 11, 16 }, new[] { 7, 12, 16 }, new[] { 7, 12, 17 },
            new[] { 7, 13, 18 }, new[] { 8, 13, 19 }, new[] { 8, 14, 19 }, new[] { 8, 14, 20 }, new[] { 9, 15, 21 },
            new[] { 9, 16, 22 }, new[] { 9, 16, 23 }, new[] { 10, 17, 24 }, new[] { 10, 18, 25 }, new[] { 10, 18, 26 },
            new[] { 11, 19, 27 }, new[] { 11, 20, 28 }, new[] { 11, 21, 29 }, new[] { 12, 22, 31 }, new[] { 12, 22, 32 },
            new[] { 13, 23, 33 },
        };

        /// <summary>
        /// Table F-2, females, ages 20 to 60: correction in dB at 2000, 3000 and 4000 Hz.
        /// </summary>
        static readonly int[][] FemaleAgeCorrection =
        {
            new[] { 4, 3, 3 }, new[] { 4, 4, 3 }, new[] { 4, 4, 4 }, new[] { 5, 4, 4 }, new[] { 5, 4, 4 },
            new[] { 5, 4, 4 }, new[] { 5, 5, 4 }, new[] { 5, 5, 5 }, new[] { 5, 5, 5 }, new[] { 5, 5, 5 },
            new[] { 6, 5, 5 }, new[] { 6, 6, 5 }, new[] { 6, 6, 6 }, new[] { 6, 6, 6 }, new[] { 6, 6, 6 },
            new[] { 6, 7, 7 }, new[] { 7, 7, 7 }, new[] { 7, 7, 7 }, new[] { 7, 7, 7 }, new[] { 7, 8, 8 },
            new[] { 7, 8, 8 }, new[] { 8, 8, 8 }, new[] { 8, 9, 9 }, new[] { 8, 9, 9 }, new[] { 8, 9, 9 },
            new[] { 8, 10, 10 }, new[] { 9, 10, 10 }, new[] { 9, 10, 11 }, new[] { 9, 11, 11 }, new[] { 9, 11, 11 },
            new[] { 10, 11, 12 }, new[] { 10, 12, 12 }, new[] { 10, 12, 13 }, new[] { 10, 13, 13 }, new[] { 11, 13, 14 },
            new[] { 11, 14, 14 }, new[] { 11, 14, 15 }, new[] { 11, 15, 15 }, new[] { 12, 15, 16 }, new[] { 12, 16, 16 },
            new[] { 12, 16, 17 },
        };
    }
}
