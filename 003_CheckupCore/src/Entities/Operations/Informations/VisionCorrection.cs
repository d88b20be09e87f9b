/*
 * Five int-backed values: 0 is NormalEyeSight, which is the default, and Abnormal_Always is 4.
 */
namespace Checkup.Core.Entities.Operations.Informations
{
    public enum VisionCorrection
    {
        NormalEyeSight,
        Abnormal_No,
        Abnormal_ReadingOnly,
        Abnormal_DrivingOnly,
        Abnormal_Always
    }
}
