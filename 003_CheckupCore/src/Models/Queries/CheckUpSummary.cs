/*
 * Summary row for one check-up: candidate identity, company, department and visit details, plus
 * the optional results of each examination. Each Has flag is true only when its result object is
 * present, so callers can test for a result without reading the object itself.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Helper;
using System;

namespace Checkup.Core.Models.Queries
{
    public class CheckUpSummary
    {
        public DateTime BirthDate { get; set; } = DateTime.Now;
        public int IndexOfTheDay { get; set; }
        public System.Guid CandidateId { get; set; }
        public int CheckUpId { get; set; }
        public string HospitalNumber { get; set; }
        public string Company { get; set;}
        public string Department { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public Gender Gender { get; set; }
        public VisitType VisitType { get; set; }
        public DateTime CheckUpDate { get; set; }

        /// <summary>
        /// Age divides elapsed days by 365, so 3,652 days gives about 10.005, which AgeBinding
        /// truncates to 10. BirthDate defaults to the current time, giving 0 until it is set.
        /// </summary>
        public double Age => (DateTime.Now.Subtract(BirthDate).TotalDays / 365);
        public double AgeBinding => Math.Truncate(DateTime.Now.Subtract(BirthDate).TotalDays / 365);
        public string VisitedTypeBinding => VisitType.GetEnumValueName();
        /// <summary>
        /// Unlike the candidate and check-up rows, this text has no same-day time form and is
        /// always formatted by the ToDate helper.
        /// </summary>
        public string CheckUpDateBinding => CheckUpDate.ToDate();
        public string GenderBinding => Gender.GetEnumValueName();

        public virtual PhysicalExamination PhysicalExamination { get; set; }
        public virtual SpirometryData Spirometry { get; set; }
        /// <summary>
        /// Spirometry, vision, audiometry and occupational vision results may each be absent, so
        /// check these flags before reading the matching property.
        /// </summary>
        public bool HasSpirometry => Spirometry != null;
        public virtual VisualAcuityData VisionTest { get; set; }
        public bool HasVisionTest => VisionTest != null;
        public virtual AudiogramData Audiometry { get; set; }
        public bool HasAudiometry => Audiometry != null;
        public virtual OccupationalVisionData OccupationalVisionTest { get; set; }
        public bool HasOccupationalVisionTest => OccupationalVisionTest != null;
    }
}
