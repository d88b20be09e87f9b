/*
 * Offers a two-way choice for a range, Include or NotInclude. Include is zero, so it is the
 * default.
 */
namespace Checkup.Core.Interpretator
{
    public enum RangeOperation
    {
        Include,

        NotInclude
    }
}
