/*
 * Holds the pass thresholds that occupational vision results are judged against: minimum acuity
 * ratios for far and near vision, for each eye and both eyes, plus the expected fusion image,
 * depth, phoria, colour and visual field limits. Every value is a virtual get-only property, so a
 * job class overrides only what it changes and inherits the rest.
 */
namespace Checkup.Client.Core.Model.Testing.Visual
{
    public class BaseJobVisionRequirement
    {
        public virtual double MinimumFarBinocularVision { get; } = 2.0 / 3.0; //ตาทั้งสองข้าง >=0.6666666666666666
        public virtual double MinimumFarRightVision { get; } = 4.0 / 7.0; //ตาขวา >=0.5714285714285714 
        public virtual double MinimumFarLeftVision { get; } = 4.0 / 7.0; //ตาซ้าย >= 0.5714285714285714
        public virtual double MinimumNearBinocularVision { get; } = 4.0 / 5.0; //ตาทั้งสองข้าง >= 0.8
        public virtual double MinimumNearRightVision { get; } = 2.0 / 3.0; //ตาขวา  >=0.6666666666666666
        public virtual double MinimumNearLeftVision { get; } = 2.0 / 3.0;  //ตาซ้าย  >=0.6666666666666666

        public virtual Checkup.Core.Models.Operations.Vision.FusionImage Fusion { get; } = Checkup.Core.Models.Operations.Vision.FusionImage.FourDots;

        public virtual int MinimumDepthPerceptionDisparity_LESS_THAN { get; } = 400; //Acuteness of 400 seconds. Disparity Size must be less than 400 arc-second.

        public virtual int MinimumCorrectedColorVisionTest { get; } = 12;
        /// <summary>
        /// The verifying code compares the absolute phoria with a strict less-than, so a reading of
        /// exactly 1 fails.
        /// </summary>
        public virtual double VerticalPhoria_Not_Over { get; } = 1; //not over 1 diopter
        public virtual double HorizontalPhoria_Not_Over { get; } = 5; //not over 5 diopter
        public virtual int VisualFieldRight { get; } = 140;
        public virtual int VisualFieldLeft { get; } = 140;
    }
}
