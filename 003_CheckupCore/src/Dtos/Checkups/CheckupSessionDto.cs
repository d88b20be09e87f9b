/*
 * Holds a session's Guid Id, RowVersion, date, name and description as settable properties that
 * satisfy IEntity<Guid> and ICheckupSession, with no logic of its own.
 */
using System;
using System.Reactive.Linq;

using DynamicData;

using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Interfaces.Checkups;

namespace Checkup.Core.Dtos.Checkups
{
    public class CheckupSessionDto : IEntity<Guid>, ICheckupSession
    {
        public Guid Id { get; set; }
        public byte[] RowVersion { get; set; }

        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
