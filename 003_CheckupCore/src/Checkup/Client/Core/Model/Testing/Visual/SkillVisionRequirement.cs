namespace Checkup.Client.Core.Model.Testing.Visual
{
    /// <summary>
    /// Acuity and phoria values repeat the base exactly; only the depth limit differs (70).
    /// </summary>
    public class SkillVisionRequirement : BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 2.0 / 3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >=0.5714285714285714
        public override double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public override double MinimumNearBinocularVision { get; } = 4.0 / 5.0; //ตาทั้งสองข้าง >= 0.8
        public override double MinimumNearRightVision { get; } = 2.0 / 3.0; //ตาขวา  >=0.6666666666666666
        public override double MinimumNearLeftVision { get; } = 2.0 / 3.0;  //ตาซ้าย  >=0.6666666666666666

        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 70; //Acuteness of 70 seconds. Disparity Size must be less than 70 arc-second.
        /// <summary>
        /// Same values as the base; overriding them keeps this job's limits fixed if the base
        /// defaults change.
        /// </summary>
        public override double HorizontalPhoria_Not_Over { get; } = 5; //not over 5 diopter
        public override double VerticalPhoria_Not_Over { get; } = 1; //not over 1 diopter

        public static SkillVisionRequirement Default { get; } = new SkillVisionRequirement();
    }


}
