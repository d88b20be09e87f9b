/*
 * Patient row keyed by the string HN, holding SEX as a PATIENT_INFO_GENDER and BIRTHDATETIME.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Checkup.Core.Entities.Hospital
{
    public class PATIENT_INFO_Entity
    {
        [System.ComponentModel.DataAnnotations.Key]
        public string HN { get; set; }
        public PATIENT_INFO_GENDER SEX { get; set; }
        public DateTime BIRTHDATETIME { get; set; }
    }
}
