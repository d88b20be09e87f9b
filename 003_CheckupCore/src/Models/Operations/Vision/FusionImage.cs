/*
 * Lists byte-backed fusion test responses by the number of dots, ending with Fail. TwoDots is
 * zero.
 */
namespace Checkup.Core.Models.Operations.Vision
{
    public enum FusionImage : byte
    {
        TwoDots,

        ThreeDots,

        FourDots,

        FiveDots,

        Fail
    }
}
