/*
 * Holds a patient's demographic data and their Visit records, with [Reactive] properties raising
 * change notifications through ReactiveUI.Fody. Age is computed from BirthDate on each read and is
 * not stored, and RowVersion is the concurrency token.
 */
#nullable disable
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations;

using ReactiveUI;
using ReactiveUI.Fody.Helpers;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities
{
    public class Candidate : ReactiveObject, IEntity<Guid>
    {
        [Reactive]
        public Guid Id { get; set; }

        [Reactive]
        [DataMember]
        public string HospitalNumber { get; set; }

        [Reactive]
        [DataMember]
        public Gender Gender { get; set; }

        [Reactive]
        [DataMember]
        public string Name { get; set; }

        [Reactive]
        [DataMember]
        public string Surname { get; set; }

        [Reactive]
        [DataMember]
        public DateTime BirthDate { get; set; }

        [NotMapped]
        [DataMember]
        public double Age
        {
            // Uses 365-day years, so a birth date 730 days ago gives 2.0. Age is not [Reactive],
            // so no notification fires when BirthDate changes.
            get => DateTime.Now.Subtract(BirthDate).TotalDays / 365;
        }

        [Reactive]
        [Timestamp]
        public byte[] RowVersion { get; set; }

        [DataMember]
        public ICollection<Visit> CheckUps { get; set; }

        /// <summary>
        /// Strings start empty rather than null, while CheckUps stays null.
        /// </summary>
        public Candidate()
        {
            HospitalNumber = String.Empty;
            Name           = String.Empty;
            Surname        = String.Empty;
            BirthDate      = DateTime.Now;
        }
    }
}
