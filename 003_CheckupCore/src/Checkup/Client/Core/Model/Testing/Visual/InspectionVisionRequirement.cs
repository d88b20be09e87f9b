/*
 * Inspection-job thresholds: all six acuity minimums sit below the base values, and the depth
 * disparity limit tightens from 400 to 70. Fusion, phoria, colour and visual field values come
 * from the base. The static Default instance is the one the vision result selects for this job
 * class.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class InspectionVisionRequirement:BaseJobVisionRequirement
    {
        public override double MinimumFarBinocularVision { get; } = 4.0 / 7.0; //ตาทั้งสองข้าง >=0.5714285714285714 
        public override double MinimumFarRightVision { get; } = 4.0 / 8.0; //ตาขวา >= 0.5
        public override double MinimumFarLeftVision { get; } = 4.0 / 8.0; //ตาซ้าย >= 0.5
        public override double MinimumNearBinocularVision { get; } = 2.0 / 3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public override double MinimumNearRightVision { get; } = 4.0 / 7.0; //ตาขวา  >=0.5714285714285714
        public override double MinimumNearLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย  >=0.5714285714285714
        public override int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 70; //Acuteness of 70 seconds. Disparity Size must be less than 70 arc-second.

        public static InspectionVisionRequirement Default { get; } = new InspectionVisionRequirement();
    }
}
