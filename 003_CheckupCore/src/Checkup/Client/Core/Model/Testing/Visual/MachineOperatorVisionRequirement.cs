/*
 * Machine-operator thresholds: every far and near acuity minimum, for each eye and both eyes, is
 * 4/7 (about 0.571), and the depth disparity limit is 70. Fusion, phoria, colour and visual field
 * values are inherited from the base. Default is the shared instance used when results are
 * verified.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class MachineOperatorVisionRequirement : BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 4.0 / 7.0; //ตาทั้งสองข้าง >=0.5714285714285714 
        public override double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >= 0.5714285714285714
        public override double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public override double MinimumNearBinocularVision { get; } = 4.0 / 7.0; //ตาทั้งสองข้าง >=0.5714285714285714 
        public override double MinimumNearRightVision { get; } = 4.0 / 7.0; //ตาขวา  >=0.5714285714285714
        public override double MinimumNearLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย  >=0.5714285714285714
        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 70; //Acuteness of 70 seconds. Disparity Size must be less than 70 arc-second.

        public static MachineOperatorVisionRequirement Default { get; } = new MachineOperatorVisionRequirement();
    }
}
