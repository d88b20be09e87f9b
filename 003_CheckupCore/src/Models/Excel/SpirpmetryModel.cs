/*
 * Empty class with no members and no base type.
 */
namespace Checkup.Core.Models.Excel
{
    public class SpirpmetryModel
    {
    }
}
