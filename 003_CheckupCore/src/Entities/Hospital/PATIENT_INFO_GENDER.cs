/*
 * Numbering starts at 1, unlike Gender. Casting Male here to Gender yields Female, and the default
 * value 0 matches no member.
 */
using System.ComponentModel.DataAnnotations.Schema;

using Checkup.Core.Entities;

namespace Checkup.Core.Entities.Hospital
{
    public enum PATIENT_INFO_GENDER : byte
    {
        Male = 1,
        Female = 2
    }
}
