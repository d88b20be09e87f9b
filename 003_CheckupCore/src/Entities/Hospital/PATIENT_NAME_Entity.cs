/*
 * Name row keyed by the string HN, holding FIRSTNAME and LASTNAME.
 */
using System.ComponentModel.DataAnnotations;

namespace Checkup.Core.Entities.Hospital{
    public class PATIENT_NAME_Entity
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string HN { get; set; }
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
    }
}
