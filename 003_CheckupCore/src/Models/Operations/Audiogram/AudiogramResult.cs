using Checkup.Core.Entities.Operations.Audiogram;
using System.Collections.Generic;

namespace Checkup.Core.Models.Operations.Audiogram
{
    /// <summary>
    /// Averages each ear's thresholds over the speech frequencies (500, 1000, 2000 Hz) and the high
    /// frequencies (3000, 4000, 6000 Hz). An average of 25 dB or less is normal.
    /// </summary>
    public class AudiogramResult
    {
        public const double NormalLimit = 25;

        public double AverageLowFreq_LeftEar { get; }
        public double AverageHighFreq_LeftEar { get; }
        public double AverageLowFreq_RightEar { get; }
        public double AverageHighFreq_RightEar { get; }

        public bool NormalLowFreq_LeftEar => AverageLowFreq_LeftEar <= NormalLimit;
        public bool NormalHighFreq_LeftEar => AverageHighFreq_LeftEar <= NormalLimit;
        public bool NormalLowFreq_RightEar => AverageLowFreq_RightEar <= NormalLimit;
        public bool NormalHighFreq_RightEar => AverageHighFreq_RightEar <= NormalLimit;

        public bool IsLeftNormal => NormalLowFreq_LeftEar && NormalHighFreq_LeftEar;
        public bool IsRightNormal => NormalLowFreq_RightEar && NormalHighFreq_RightEar;

        /// <summary>
        /// "Normal hearing", or the ears and frequency ranges found abnormal.
        /// </summary>
        public string SuggestedConclusion
        {
            get
            {
                if (IsLeftNormal && IsRightNormal)
                    return "สมรรถภาพการได้ยินปกติ";

                var findings = new List<string>();
                if (!IsRightNormal)
                    findings.Add("หูขวา" + Ranges(NormalLowFreq_RightEar, NormalHighFreq_RightEar));
                if (!IsLeftNormal)
                    findings.Add("หูซ้าย" + Ranges(NormalLowFreq_LeftEar, NormalHighFreq_LeftEar));
                return "สมรรถภาพการได้ยินผิดปกติ " + string.Join(" ", findings);
            }
        }

        static string Ranges(bool lowNormal, bool highNormal)
        {
            if (!lowNormal && !highNormal)
                return "ความถี่ต่ำและความถี่สูง";
            return lowNormal ? "ความถี่สูง" : "ความถี่ต่ำ";
        }

        public AudiogramResult(AudiogramData data)
        {
            AverageLowFreq_LeftEar = (data.L_500 + data.L_1000 + data.L_2000) / 3;
            AverageHighFreq_LeftEar = (data.L_3000 + data.L_4000 + data.L_6000) / 3;
            AverageLowFreq_RightEar = (data.R_500 + data.R_1000 + data.R_2000) / 3;
            AverageHighFreq_RightEar = (data.R_3000 + data.R_4000 + data.R_6000) / 3;
        }
    }
}
