/*
 * Session service on top of the Guid-keyed base, adding a call that lists all checkup sessions and
 * maps them to entities.
 */
using System;
using System.Collections.Generic;
using Checkup.Core.Dtos.Checkups;
using Checkup.Core.Entities.Checkups;
using Checkup.Client.Core.Repositories.Checkups;
using Checkup.Client.Core.Services.Abstracts;
using Mapster;
using Checkup.Client.Core.Extensions;
using Splat;

namespace Checkup.Client.Core.Services.Checkups;

public class CheckupSessionService : ParentEntityServiceBase<CheckupSession, CheckupSessionDto>, ICheckupSessionService
{
    public CheckupSessionService(ICheckupSessionDtoRepository checkupSessionDtoRepository) : base(checkupSessionDtoRepository)
    {
        // The base has already stored the argument; this assigns it again, falling back to the
        // Splat locator when it is null.
        _dtoRepository = checkupSessionDtoRepository ?? Locator.Current.GetService<ICheckupSessionDtoRepository>();
    }

    private ICheckupSessionDtoRepository checkupSessionDtoRepository => (ICheckupSessionDtoRepository)_dtoRepository;

    public IObservable<IList<CheckupSession>> ListCheckupSessions()
    {
        // ListAsync's reply is unwrapped and converted as a whole list from DTOs to entities.
        return checkupSessionDtoRepository.ListAsync().UnwrapResult().Adapt<IList<CheckupSessionDto>>().To<IList<CheckupSession>>();
    }
}
