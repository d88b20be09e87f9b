/*
 * Links a CheckupSession and a Participant by their Guid keys and holds that participant's
 * personal, occupational and physical examination records for the session. It derives straight
 * from ReactiveObject, so it has no Id or RowVersion of its own, and only the two keys carry
 * [DataMember].
 */
#nullable disable
using Checkup.Core.Entities.Interfaces.Checkups;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Checkups
{
    public class CheckupSessionParticipant : ReactiveObject
    {
        [Reactive][DataMember]
        public Guid CheckupSessionId { get; set; }
        [Reactive]
        public virtual CheckupSession CheckupSession { get; set; }
        [Reactive]
        [DataMember]
        public Guid ParticipantId {get;set; }
        [Reactive]
        public virtual Participant Participant { get; set; }
        [Reactive]
        public CheckupPersonalInformation PersonalInformation { get; set; }
        [Reactive]
        public CheckupOccupationalInformation OccupationalInformation { get; set; }
        [Reactive]
        public CheckupPhysicalExamination PhysicalExamination { get; set; }
    }
}
