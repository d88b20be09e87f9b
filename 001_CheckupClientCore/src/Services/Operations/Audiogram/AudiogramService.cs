/*
 * Audiogram service on the visit-child base, adding a lookup of a candidate's earlier audiometry
 * results.
 */
using System;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Models.Queries;
using Checkup.Core.Dtos;
using Checkup.Client.Core.Repositories.Operations.Audiogram;
using System.Collections.Generic;
using Checkup.Client.Core.Extensions;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities;

namespace Checkup.Client.Core.Services.Operations.Audiogram;

public class AudiogramService : CheckUpEntityServiceBase<AudiogramData, AudiogramDataDto>, IAudiogramService
{
    public IObservable<IEnumerable<AudiometryInfo>> LoadPreviousAudiometry(Candidate candidate)
    {
        // The injected repository must also implement IAudiogramDtoRepository, otherwise this cast
        // throws InvalidCastException when the method is called.
        return ((IAudiogramDtoRepository)_dtoRepository)
         .GetAllByCandidateIdAsync(candidate.Id)
         .UnwrapResult();
    }
    /// <summary>
    /// Only forwards the repository to the base, which handles saving, loading and deleting.
    /// </summary>
    public AudiogramService(IChildDtoRepository<AudiogramDataDto> dtoRepository) : base(dtoRepository)
    {
    }
}
