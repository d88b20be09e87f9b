/*
 * Builds REST paths under the "candidate" prefix and hands each to the shared NetworkClient's
 * GetJsonAsync. Each call returns its observable of the response paired with the decoded result.
 * Basic CRUD comes from GuidDtoRepository. This class adds search, hospital-number lookup, checkup
 * infos per candidate, and date-range queries.
 */
using System;
using System.Collections.Generic;
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Models.Queries;

namespace Checkup.Client.Core.Repositories;

public class CandidateGuidDtoRepository : GuidDtoRepository<CandidateDto>, ICandidateDtoRepository
{
    /// <summary>
    /// Prefix of every path built in this class, e.g. candidate/search/ followed by the search
    /// text.
    /// </summary>
    protected override string API_PATH { get; } = "candidate";

    public CandidateGuidDtoRepository(NetworkClient http) : base(http)
    {
    }

    public IObservable<(Response Response, IEnumerable<CandidateDto> Result)> SearchAsync(string nameOrSurname)
    {
        return _http.GetJsonAsync<IEnumerable<CandidateDto>>(API_PATH + "/search/" + nameOrSurname);
    }

    /// <summary>
    /// The hospital number is not escaped.
    /// </summary>
    public IObservable<(Response Response, CandidateDto Result)> GetByHospitaNumberAsync(string hospitalNumber)
    {
        return _http.GetJsonAsync<CandidateDto>(API_PATH + "/hospitalNumber/" + hospitalNumber);
    }

    public IObservable<(Response Response, IEnumerable<CheckUpInfo> Result)> GetCorrespondingCheckUpInfos(Guid candidateId)
    {
        // The Guid is interpolated in its default hyphenated form, giving
        // candidate/id/{guid}/checkupinfos.
        return _http.GetJsonAsync<IEnumerable<CheckUpInfo>>($"{API_PATH}/id/{candidateId}/checkupinfos");
    }

    public IObservable<(Response Response, IEnumerable<CheckUpSummary> Result)> GetCandidateSummaryInDateRangeAsync(DateTime from, DateTime? to = null)
    {
        // With no end date the path has one date segment; with one, a second segment is appended.
        // Dates use yyyy-MM-dd under the invariant culture, so month 3 and day 5 become 03 and 05.
        // The time of day is dropped, and the thread's culture, whose calendar could differ,
        // cannot change the digits.
        return (to == null) ?
            _http.GetJsonAsync<IEnumerable<CheckUpSummary>>($"{API_PATH}/summary/date/{from.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}") :
           _http.GetJsonAsync<IEnumerable<CheckUpSummary>>($"{API_PATH}/summary/date/{from.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}/{to?.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}");
    }

    /// <summary>
    /// Same two path shapes as the summary query, but under candidate/date instead of
    /// candidate/summary/date.
    /// </summary>
    public IObservable<(Response Response, IEnumerable<CandidateInfo> Result)> GetCandidatesInDateRangeAsync(DateTime from, DateTime? to = null)
    {
        return (to == null) ?
           _http.GetJsonAsync<IEnumerable<CandidateInfo>>($"{API_PATH}/date/{from.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}") :
           _http.GetJsonAsync<IEnumerable<CandidateInfo>>($"{API_PATH}/date/{from.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}/{to?.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)}");
    }
}
