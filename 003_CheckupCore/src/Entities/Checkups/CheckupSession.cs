/*
 * Models a checkup session as a Guid-keyed reactive entity with a date, name, description and its
 * list of participant links, each [Reactive] property raising a change notification when it is
 * set.
 */
#nullable disable
using System;
using System.Collections.Generic;
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Interfaces.Checkups;
using System.ComponentModel.DataAnnotations;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reactive.Disposables;

namespace Checkup.Core.Entities.Checkups
{
    public class CheckupSession : ReactiveEntity<Guid>, IGuidEntity, ICheckupSession
    {

        [DataMember]
        [Reactive]
        public DateTime Date { get; set; }

        [Reactive]
        [DataMember]
        public string Name { get; set; }

        [Reactive]
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Each entry ties this session to one Participant and that person's records for the
        /// session; no constructor creates the list, so it stays null until assigned.
        /// </summary>
        [DataMember]
        [Reactive]
        public IList<CheckupSessionParticipant> CheckupSessionParticipants { get; set; }

    }
}
