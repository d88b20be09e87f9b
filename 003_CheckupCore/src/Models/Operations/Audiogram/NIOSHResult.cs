using Checkup.Core.Entities.Operations.Audiogram;

namespace Checkup.Core.Models.Operations.Audiogram
{
    /// <summary>
    /// NIOSH significant threshold shift: the change from the baseline audiogram at each frequency
    /// from 500 to 6000 Hz, positive when hearing got worse. A shift of 15 dB or more at any of
    /// them is significant (NIOSH Criteria for a Recommended Standard, 1998).
    /// </summary>
    public class NIOSHResult
    {
        public double Delta_L_500 { get; }
        public double Delta_L_1000 { get; }
        public double Delta_L_2000 { get; }
        public double Delta_L_3000 { get; }
        public double Delta_L_4000 { get; }
        public double Delta_L_6000 { get; }
        public double Delta_R_500 { get; }
        public double Delta_R_1000 { get; }
        public double Delta_R_2000 { get; }
        public double Delta_R_3000 { get; }
        public double Delta_R_4000 { get; }
        public double Delta_R_6000 { get; }

        public NIOSHResult(AudiogramData baseline, AudiogramData current)
        {
            Delta_L_500 = current.L_500 - baseline.L_500;
            Delta_L_1000 = current.L_1000 - baseline.L_1000;
            Delta_L_2000 = current.L_2000 - baseline.L_2000;
            Delta_L_3000 = current.L_3000 - baseline.L_3000;
            Delta_L_4000 = current.L_4000 - baseline.L_4000;
            Delta_L_6000 = current.L_6000 - baseline.L_6000;
            Delta_R_500 = current.R_500 - baseline.R_500;
            Delta_R_1000 = current.R_1000 - baseline.R_1000;
            Delta_R_2000 = current.R_2000 - baseline.R_2000;
            Delta_R_3000 = current.R_3000 - baseline.R_3000;
            Delta_R_4000 = current.R_4000 - baseline.R_4000;
            Delta_R_6000 = current.R_6000 - baseline.R_6000;
        }
    }
}
