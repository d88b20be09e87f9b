/*
 * Declares job duration as a whole-number int, plus department, company and job description
 * strings.
 */
using Checkup.Core.Entities;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IOccupationalInformation
    {
        int JobDuration { get; set; }
        string Department { get; set; }
        string Company { get; set; }
        string JobDescription { get; set; }
    }
}
