/*
 * Declares one JSON report held as a byte array.
 */
using Checkup.Core.Entities;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IConfinedSpaceAndHeightReportData
    {
        byte[] ConfinedSpaceAndHeightReportJSON { get; set; }
    }
}
