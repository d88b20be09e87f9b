/*
 * Two byte-backed values: Male is 0 and Female is 1, so an unset Gender is Male.
 */
namespace Checkup.Core.Entities
{
    public enum Gender : byte
    {
        Male,
        Female
    }
}
