/*
 * Three int-backed values starting at 0, so the default is Never.
 */
namespace Checkup.Core.Entities.Operations.Informations
{
    public enum Smoking
    {
        Never,
        Smoking,
        Quit
    }
}
