using Checkup.Client.Core.Http;
using Checkup.Core.Dtos;
using Checkup.Core.Models.Queries;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Repositories
{
    /// <summary>
    /// Client-side access to candidate records; each call pairs the HTTP Response with the
    /// deserialized value so callers can check status before using the value.
    /// </summary>
    public interface ICandidateDtoRepository
    {
        IObservable<(Response response, IEnumerable<CandidateDto> value)> SearchAsync(string nameOrSurname);
        IObservable<(Response response, CandidateDto value)> GetByHospitaNumberAsync(string nameOrSurname);
        IObservable<(Response response, IEnumerable<CheckUpInfo> value)> GetCorrespondingCheckUpInfos(Guid candidateId);
     
        IObservable<(Response response, CandidateDto value)> GetByIdAsync(Guid id);
        IObservable<(Response response, CandidateDto value)> AddOrUpdateAsync(CandidateDto entity);
        IObservable<Response> DeleteAsync(Guid id);
        /// <summary>
        /// When to is null the range is open-ended at the upper bound.
        /// </summary>
        IObservable<(Response response, IEnumerable<CheckUpSummary> value)> GetCandidateSummaryInDateRangeAsync(DateTime from, DateTime? to = null);
        IObservable<(Response response, IEnumerable<CandidateInfo> value)> GetCandidatesInDateRangeAsync(DateTime from, DateTime? to = null);
    }
}
