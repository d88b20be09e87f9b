/*
 * Lists byte-backed job categories. Clercrical is explicitly zero, so an unset classification
 * reads as Clercrical.
 */
namespace Checkup.Core.Models.Operations.Vision
{
    public enum JobClassification : byte
    {
        Clercrical = 0,

        Inspection,

        VehicleOperator,
        
        MachineOperator,

        Skill,

        Unskill,

        Unspecific
    }
}
