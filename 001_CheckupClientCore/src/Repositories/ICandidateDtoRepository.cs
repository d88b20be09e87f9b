/*
 * Repository contract for CandidateDto keyed by Guid. It is declared on its own rather than
 * through IDtoRepository, and adds search, hospital-number lookup and date-range queries. Every
 * call returns an observable carrying a Response, which is paired with a result for every call
 * except DeleteAsync.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos;
using Checkup.Core.Models.Queries;
using System;
using System.Collections.Generic;

namespace Checkup.Client.Core.Repositories
{
    public interface ICandidateDtoRepository
    {
        IObservable<(Response Response, IEnumerable<CandidateDto> Result)> SearchAsync(string nameOrSurname);
        IObservable<(Response Response, CandidateDto Result)> GetByHospitaNumberAsync(string hospitalNumber);
        IObservable<(Response Response, IEnumerable<CheckUpInfo> Result)> GetCorrespondingCheckUpInfos(Guid candidateId);
     
        IObservable<(Response Response, CandidateDto Result)> GetByIdAsync(Guid id);
        IObservable<(Response Response, CandidateDto Result)> AddOrUpdateAsync(CandidateDto entity);
        IObservable<Response> DeleteAsync(Guid id);
        /// <summary>
        /// The end bound defaults to null, so a caller may pass only the start date and leave the
        /// open-ended case to the implementation.
        /// </summary>
        IObservable<(Response Response, IEnumerable<CheckUpSummary> Result)> GetCandidateSummaryInDateRangeAsync(DateTime from, DateTime? to = null);
        IObservable<(Response Response, IEnumerable<CandidateInfo> Result)> GetCandidatesInDateRangeAsync(DateTime from, DateTime? to = null);
    }
}
