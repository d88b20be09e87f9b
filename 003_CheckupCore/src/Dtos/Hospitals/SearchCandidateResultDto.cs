/*
 * Holds one search hit under upper-case property names. SEX uses PATIENT_INFO_GENDER, whose
 * numbers differ from Gender's, so copying it into a participant needs an explicit mapping rather
 * than a cast.
 */
using System;

using Checkup.Core.Entities;
using Checkup.Core.Entities.Hospital;

namespace Checkup.Core.Dtos.Hospitals
{
    public class SearchCandidateResultDto
    {
        public string FIRSTNAME { get; set; }
        public string LASTNAME { get; set; }
        public string HN { get; set; }
        public PATIENT_INFO_GENDER SEX { get; set; }
        public string VN { get; set; }
        public DateTime VISITDATE { get; set; }
        public DateTime BIRTHDATETIME { get; set; }
    }
}
