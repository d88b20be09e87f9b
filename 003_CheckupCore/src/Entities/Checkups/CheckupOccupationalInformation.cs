/*
 * Stores occupational information for one participant in one checkup session, in the
 * CheckupOccupationalInformation table, adding the session and participant Guid keys to the
 * inherited base fields.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using Checkup.Core.Entities.Operations.Informations;

namespace Checkup.Core.Entities.Checkups
{
    [Table("CheckupOccupationalInformation")]
    public class CheckupOccupationalInformation : BaseOccupationalInformation, ICheckupSessionParticipantChildEntity
    {   [DataMember]
        public Guid CheckupSessionId { get; set; }
        [DataMember]
        public Guid ParticipantId { get; set; }
    }
}
