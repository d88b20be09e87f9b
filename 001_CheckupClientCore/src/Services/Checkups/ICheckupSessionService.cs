/*
 * Service for CheckupSession entities keyed by Guid, adding a call that emits the sessions as a
 * single IList value.
 */
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities.Checkups;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Services.Checkups
{
    public interface ICheckupSessionService : IEntityService<CheckupSession, Guid>
    {
        IObservable<IList<CheckupSession>> ListCheckupSessions();
    }
}
