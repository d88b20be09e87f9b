/*
 * Extends the generic repository for CheckupSessionDto keyed by Guid, adding a listing call whose
 * observable yields a Response together with an IList.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos.Checkups;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Repositories.Checkups
{
    public interface ICheckupSessionDtoRepository : IDtoRepository<CheckupSessionDto, Guid>
    {
        IObservable<(Response Response, IList<CheckupSessionDto> Result)>  ListAsync();
    }
}
