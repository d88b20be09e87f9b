/*
 * Service contract over Candidate entities. Most calls emit plain results, while
 * AddUpdateCandidateAsync and RemoveCandidateAsync also expose the Response, so callers can
 * inspect the outcome of those calls.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Entities;
using Checkup.Core.Models.Queries;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Services
{
    public interface ICandidateService
    {
        IObservable<Candidate> GetCandidateAsync(string hospitalNumber);
        IObservable<IEnumerable<Candidate>> SearchCandidateAsync(string searchString);
        IObservable<(Response response, Candidate candidate)> AddUpdateCandidateAsync(Candidate newCandidate);
        IObservable<IEnumerable<CheckUpSummary>> GetCandidateSummaryInDateRangeAsync(DateTime from, DateTime? to = null);
        IObservable<IEnumerable<CandidateInfo>> GetCandidatesInDateRangeAsync(DateTime from, DateTime? to = null);
        /// <summary>
        /// Takes no dates, unlike GetCandidatesInDateRangeAsync, so the range it covers is fixed by
        /// the implementation.
        /// </summary>
        IObservable<IEnumerable<CandidateInfo>> GetTodayCandidatesAsync();
        IObservable<Response> RemoveCandidateAsync(Candidate candidate);
        IObservable<IEnumerable<CheckUpInfo>> GetAllPartialCheckupsByCandidateId(Guid id);
    }
}
