/*
 * Check-up header shared by query results. The computed display properties carry IgnoreDataMember,
 * so data-contract serialization skips them and keeps only the stored fields.
 */
using Checkup.Core.Entities.Operations;
using System;
using System.Runtime.Serialization;
using Checkup.Core.Helper;

namespace Checkup.Core.Models.Queries
{
    public class CheckUpInfo
    {
        public int Id { get; set; }

        public Guid CandidateId { get; set; }
        public VisitType VisitType { get; set; }
        [IgnoreDataMember]
        public string VisitedTypeBinding => VisitType.GetEnumValueName();

        [IgnoreDataMember]
        public string CheckUpDateBinding {
            get {
                // Same today-versus-other-day text as the candidate row: the time with a prefix
                // for today, the ToDateTime helper for any other date.
                if (DateTime.Today.Date.Equals(CheckUpDate.Date))
                    return "วันนี้ " + CheckUpDate.ToString("HH:mm:ss");
                return CheckUpDate.ToDateTime();
            }
        }
        public DateTime CheckUpDate { get; set; }
    }
}
