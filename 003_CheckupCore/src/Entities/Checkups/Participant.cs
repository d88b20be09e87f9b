/*
 * Models a person who takes part in checkups, as a Guid-keyed reactive entity with identity
 * fields, a birth date and the list of sessions they joined. Age is not stored: it is worked out
 * from BirthDate on each read. For that reason the BirthDate setter raises a change for Age as
 * well.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Interfaces.Checkups;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Checkups
{
    public class Participant : ReactiveEntity<Guid>, IGuidEntity, IParticipant
    {
        /// <summary>
        /// Starts the text fields as empty strings rather than null, since nullable checks are
        /// turned off in this file.
        /// </summary>
        public Participant()
        {
            HospitalNumber = string.Empty;
            Name = string.Empty;
            Surname = string.Empty;
            CitizenId = string.Empty;
        }

        [Reactive]
        [DataMember]
        public string HospitalNumber { get; set; }

        [Reactive]
        [DataMember]
        public Gender Gender {get;set;}

        [Reactive]
        [DataMember]
        public string Name { get; set; }

        [Reactive]
        [DataMember]
        public string Surname { get; set; }

        [Reactive]
        [DataMember]
        public string CitizenId { get; set; }

        private DateTime _birthDate;
        [DataMember]
        public DateTime BirthDate
        {
            get { return _birthDate; }
            // RaiseAndSetIfChanged notifies BirthDate only when the value differs, but Age is
            // raised on every set, because Age has no backing field and bindings would otherwise
            // keep showing the old age.
            set { this.RaiseAndSetIfChanged(ref _birthDate,value);this.RaisePropertyChanged(nameof(Age)); }
        }
        /// <summary>
        /// [NotMapped] keeps Age out of the table, while [DataMember] still serializes it.
        /// </summary>
        [NotMapped]
        [DataMember]
        public double Age
        {
            get
            {
                // Counts completed calendar years since BirthDate. For example, 29 years and
                // 7 months shows as 29.
                var today = DateTime.Today;
                int years = today.Year - BirthDate.Year;
                // Steps back one year while this year's birthday is still ahead. For example, a
                // June birthday checked in March gives a year difference of 30, and moving today
                // back 30 years still falls before the birthday, so the result is 29.
                if (BirthDate.Date > today.AddYears(-years)) years--;
                return years;
            }
        }

        [Reactive]
        [DataMember]
        public IList<CheckupSessionParticipant> CheckupSessionParticipants { get; set; }
    }
}
