/*
 * Unskilled-job thresholds: far acuity matches the base, near binocular drops to 2/3, the depth
 * disparity limit becomes 40, and the phoria limits loosen to 7 horizontal and 1.5 vertical.
 * Fusion, colour and visual field values come from the base.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class UnskillVisionRequirement : BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 2.0/3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >=0.5714285714285714
        public override double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public override double MinimumNearBinocularVision { get; } = 2.0 / 3.0;  //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumNearRightVision { get; } = 2.0 / 3.0; //ตาขวา  >=0.6666666666666666
        public override double MinimumNearLeftVision { get; } = 2.0 / 3.0;  //ตาซ้าย  >=0.6666666666666666

        /// <summary>
        /// Checked with a strict less-than, so a measured disparity of 40 fails and 39 passes.
        /// </summary>
        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 40; //Acuteness of 40 seconds. Disparity Size must be less than 40 arc-second.
        public override double HorizontalPhoria_Not_Over { get; } = 7; //not over 7 diopter
        public override double VerticalPhoria_Not_Over { get; } = 1.5; //not over 1.5 diopter

        public static UnskillVisionRequirement Default { get; } = new UnskillVisionRequirement();

    }
}
