using System;

namespace Checkup.Core.Entities.Checkups
{
    /// <summary>
    /// Links a record to one participant in one checkup session.
    /// </summary>
    public interface ICheckupSessionParticipantChildEntity
    {
        Guid CheckupSessionId { get; set; }
        Guid ParticipantId { get; set; }
    }
}
