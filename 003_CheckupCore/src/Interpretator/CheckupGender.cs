/*
 * Male is 1 and Female is 2 as bit flags, so combining both gives 3.
 */
namespace Checkup.Core.Interpretator
{
    [System.Flags]
    public enum CheckupGender : byte
    {
        Male = 1,

        Female = 2
    }
}
