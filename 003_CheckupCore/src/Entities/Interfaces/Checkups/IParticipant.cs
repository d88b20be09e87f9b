/*
 * Declares settable identity fields and a read-only Age, which ParticipantDto computes from
 * BirthDate.
 */
using System;

namespace Checkup.Core.Entities.Interfaces.Checkups
{
    public interface IParticipant
    {
        string HospitalNumber { get; set; }
        Gender Gender { get; set; }
        string Name { get; set; }
        string Surname { get; set; }
        string CitizenId { get; set; }
        DateTime BirthDate { get; set; }

        double Age { get; }
    }
}
