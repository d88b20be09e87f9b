/*
 * Fallback thresholds for any job classification that has no case of its own. Far acuity keeps the
 * base values, all near minimums are 2/3, the depth disparity limit is 70, and the phoria limits
 * are the looser 7 horizontal and 1.5 vertical.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class UnspecificVisionRequirement: BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 2.0 / 3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >=0.5714285714285714
        public override double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public override double MinimumNearBinocularVision { get; } = 2.0 / 3.0;  //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumNearRightVision { get; } = 2.0 / 3.0; //ตาขวา  >=0.6666666666666666
        public override double MinimumNearLeftVision { get; } = 2.0 / 3.0;  //ตาซ้าย  >=0.6666666666666666

        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 70; //Acuteness of 70 seconds. Disparity Size must be less than 70 arc-second.
        public override double HorizontalPhoria_Not_Over { get; } = 7; //not over 7 diopter
        public override double VerticalPhoria_Not_Over { get; } = 1.50; //not over 1.5 diopter
        /// <summary>
        /// A shared instance; the vision result assigns this same reference rather than building a
        /// new one.
        /// </summary>
        public static UnspecificVisionRequirement Default { get; } = new UnspecificVisionRequirement();
    }
}
