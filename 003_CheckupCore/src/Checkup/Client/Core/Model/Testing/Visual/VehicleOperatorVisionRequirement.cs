/*
 * Vehicle-operator thresholds: far acuity keeps the base values, every near minimum drops to 4/7
 * (about 0.571), and the depth disparity limit becomes 50. Fusion, phoria, colour and visual field
 * values are inherited from the base.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class VehicleOperatorVisionRequirement : BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 2.0 / 3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >=0.5714285714285714
        public override double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public override double MinimumNearBinocularVision { get; } = 4.0 / 7.0;  //ตาทั้งสองข้าง >=0.5714285714285714
        public override double MinimumNearRightVision { get; } = 4.0 / 7.0; //ตาขวา  >=0.5714285714285714
        public override double MinimumNearLeftVision { get; } = 4.0 / 7.0;  //ตาซ้าย  >=0.5714285714285714

        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 50; //Acuteness of 50 seconds. Disparity Size must be less than 50 arc-second.

        public static VehicleOperatorVisionRequirement Default { get; } = new VehicleOperatorVisionRequirement();
    }
}
