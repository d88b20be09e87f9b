/*
 * Stores a physical examination for one participant in one checkup session, in the
 * CheckupPhysicalExamination table, adding the session and participant Guid keys to the base
 * fields.
 */
using Checkup.Core.Entities.Operations.Informations;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Checkups
{
    [Table("CheckupPhysicalExamination")]
    public class CheckupPhysicalExamination : BasePhysicalExamination, ICheckupSessionParticipantChildEntity
    {
        [DataMember]
        public Guid CheckupSessionId { get; set; }
        [DataMember]
        public Guid ParticipantId { get; set; }
    }
}
