/*
 * Four int-backed values starting at 0, so an unset value reads as Never.
 */
namespace Checkup.Core.Entities.Operations.Informations
{
    public enum Drinking
    {
        Never,
        Occassional,
        Always,
        Quit
    }
}
