/*
 * Carries a candidate's hospital number, names, gender and birth date as a Guid-keyed entity with
 * a row version, and works out the age from the birth date on every read.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations.Informations;
using System;

namespace Checkup.Core.Dtos
{
    public class CandidateDto:IEntity<Guid>
    {
        public Guid Id { get; set; }
        public string HospitalNumber { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Surname { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the moment of creation, so Age reads about zero until a real birth date is
        /// set.
        /// </summary>
        public DateTime BirthDate { get; set; } = DateTime.Now;
        public Gender Gender { get; set; }
        /// <summary>
        /// Not cut to whole years, unlike Participant.Age. For example, 10,957 days gives about 30.02.
        /// </summary>
        public double Age { get => DateTime.Now.Subtract(BirthDate).TotalDays / 365; }
        public byte[] RowVersion { get; set ; }
    }
}
