/*
 * Holds a participant's identity fields under a Guid key and derives Age from BirthDate each time
 * it is read.
 */
using System;
using System.Reactive.Linq;

using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Interfaces.Checkups;

namespace Checkup.Core.Dtos.Checkups
{
    public class ParticipantDto : IEntity<Guid>, IParticipant
    {
        public Guid Id { get; set; }
        public byte[] RowVersion { get; set; }

        public string HospitalNumber { get; set; }
        public Gender Gender { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string CitizenId { get; set; }
        public DateTime BirthDate { get; set; }

        /// <summary>
        /// Age is fractional years built from whole days: someone born 3652 days before today's
        /// local date gets 3652 / 365.25, about 9.999, just under 10. Time of day is dropped on
        /// both sides, and a future BirthDate gives a negative value.
        /// </summary>
        public double Age => (DateTime.Now.Date - BirthDate.Date).TotalDays / 365.25;
    }
}
