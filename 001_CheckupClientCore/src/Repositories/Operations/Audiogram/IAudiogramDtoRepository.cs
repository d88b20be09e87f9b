/*
 * Audiogram repository built on IChildDtoRepository for AudiogramDataDto, adding a per-candidate
 * query keyed by Guid that yields a Response and AudiometryInfo items.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;
using Checkup.Core.Models.Queries;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Repositories.Operations.Audiogram
{
    public interface IAudiogramDtoRepository : IChildDtoRepository<AudiogramDataDto>
    {
        IObservable<(Response Response, IEnumerable<AudiometryInfo> Result)> GetAllByCandidateIdAsync(Guid CandidateId);
    }
}
