/*
 * Lists the byte-backed aids used during a vision test. None is zero, so it is the default value.
 */
namespace Checkup.Core.Entities.Operations.Vision
{
    public enum VisualApparatus : byte
    {
        None,

        PinHole,

        Glasses,

        ContactLens
    }
}
