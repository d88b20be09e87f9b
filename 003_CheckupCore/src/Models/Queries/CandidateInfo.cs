/*
 * Display row for one candidate's check-up, combining stored fields with computed text properties
 * for binding. Enum names and date text come from helper extensions.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Helper;
using System;

namespace Checkup.Core.Models.Queries
{
    public class CandidateInfo
    {
        public System.Guid CandidateId { get; set; }
        public int CheckUpId { get; set; }
        public string HospitalNumber { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public Gender Gender { get; set; }
        public VisitType VisitType { get; set; }
        public DateTime BirthDate { get; set; } = DateTime.Now;
        public DateTime CheckUpDate { get; set; }

        /// <summary>
        /// Approximates years as elapsed days divided by 365, so 3,652 days gives about 10.005.
        /// BirthDate defaults to the current time, so an unset value gives an age near 0.
        /// </summary>
        public double Age => (DateTime.Now.Subtract(BirthDate).TotalDays / 365);
        /// <summary>
        /// Counts whole years only: 29.6 years shows as 29.
        /// </summary>
        public double AgeBinding => Math.Truncate(DateTime.Now.Subtract(BirthDate).TotalDays / 365);
        public string VisitedTypeBinding => VisitType.GetEnumValueName();
        public string CheckUpDateBinding 
        {
            get {
                // A check-up dated today shows a fixed prefix followed by the time, while any
                // other date is formatted by the ToDateTime helper.
                if (DateTime.Today.Date.Equals(CheckUpDate.Date))
                    return "วันนี้ " + CheckUpDate.ToString("HH:mm:ss");
                return CheckUpDate.ToDateTime();
            }
        }
        public string GenderBinding => Gender.GetEnumValueName();
        public string TimeBinding => CheckUpDate.ToString("HH:mm");
    }
}
