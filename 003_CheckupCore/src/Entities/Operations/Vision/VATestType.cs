/*
 * Lists the byte-backed test conditions: no glasses, a pinhole, or with glasses. NoGlasses is
 * zero, so it is the default.
 */
namespace Checkup.Core.Entities.Operations.Vision
{
    public enum VATestType : byte
    {
        NoGlasses,

        PinHole,

        WithGlasses
    }
}
