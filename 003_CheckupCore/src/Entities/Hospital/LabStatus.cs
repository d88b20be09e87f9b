/*
 * Known is 0 here, so an unset LabStatus reads as Known, not Unknown.
 */
namespace Checkup.Core.Entities.Hospital
{
    public enum LabStatus : byte
    {
        Known,
        Unknown,
        Manual
    }
}
