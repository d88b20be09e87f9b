/*
 * Wraps a candidate DTO repository behind ICandidateService, exposing each operation as an
 * observable of client models. Lookups and searches percent-encode their text first. Query results
 * then pass through UnwrapResult and the Adapt…To chain before they are returned. Add/update keeps
 * the repository's Response alongside the mapped candidate, and delete returns the Response as is.
 * The injected repository is the only state, so calls need no set order.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Checkup.Client.Core.Extensions;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories;
using Checkup.Core.Dtos;
using Checkup.Core.Entities;
using Checkup.Core.Models.Queries;
using Mapster;
using ReactiveUI;
using Splat;

namespace Checkup.Client.Core.Services
{
    public class CandidateServiceNext : ICandidateService
    {
        private readonly ICandidateDtoRepository _candidateDtoRepository;

        public CandidateServiceNext(ICandidateDtoRepository candidateDtoRepository)
        {
            // When the caller passes null, the repository is resolved from Splat's Locator.Current
            // instead.
            _candidateDtoRepository = candidateDtoRepository ?? Locator.Current.GetService<ICandidateDtoRepository>();
        }

        public IObservable<Candidate> GetCandidateAsync( string hospitalNumber )
        {
            // Percent-encodes the number, so "A/12 3" becomes "A%2F12%203"; a null number throws
            // ArgumentNullException here.
            hospitalNumber = Uri.EscapeDataString( hospitalNumber );
            return _candidateDtoRepository.GetByHospitaNumberAsync( hospitalNumber ).UnwrapResult<CandidateDto>()
                .Adapt<CandidateDto>().To<Candidate>();
        }

        public IObservable<IEnumerable<Candidate>> SearchCandidateAsync( string searchString )
        {
            // The same escaping as the hospital number; an empty search string stays empty.
            searchString = Uri.EscapeDataString( searchString );
            return _candidateDtoRepository.SearchAsync( searchString ).UnwrapResult<IEnumerable<CandidateDto>>()
                .Adapt<IEnumerable<CandidateDto>>().To<IEnumerable<Candidate>>();
        }

        public IObservable<(Response response, Candidate candidate)> AddUpdateCandidateAsync( Candidate newCandidate )
        {
            // The repository returns a pair. Its Response passes through untouched, while its DTO
            // is mapped back to Candidate for the caller.
            return _candidateDtoRepository.AddOrUpdateAsync( newCandidate.Adapt<CandidateDto>() ).Select( r => ( r.Item1, r.Item2.Adapt<Candidate>() ) );
        }

        public IObservable<IEnumerable<CheckUpSummary>> GetCandidateSummaryInDateRangeAsync( DateTime from, DateTime? to = null )
        {
            return _candidateDtoRepository.GetCandidateSummaryInDateRangeAsync( from, to ).UnwrapResult<IEnumerable<CheckUpSummary>>().Adapt<IEnumerable<CheckUpSummary>>().To<IEnumerable<CheckUpSummary>>();
        }

        public IObservable<IEnumerable<CandidateInfo>> GetCandidatesInDateRangeAsync( DateTime from, DateTime? to = null )
        {
            return _candidateDtoRepository.GetCandidatesInDateRangeAsync( from, to ).UnwrapResult<IEnumerable<CandidateInfo>>().Adapt<IEnumerable<CandidateInfo>>().To<IEnumerable<CandidateInfo>>();
        }

        public IObservable<IEnumerable<CandidateInfo>> GetTodayCandidatesAsync()
        {
            // Only the start of today's local date is passed, so the end bound is left null for
            // the repository.
            return GetCandidatesInDateRangeAsync( DateTime.Now.Date );
        }

        public IObservable<Response> RemoveCandidateAsync( Candidate candidate )
        {
            // Only the candidate's Id is sent, so a null candidate throws before the repository is
            // reached.
            return _candidateDtoRepository.DeleteAsync( candidate.Id );
        }

        public IObservable<IEnumerable<CheckUpInfo>> GetAllPartialCheckupsByCandidateId( Guid id )
        {
            return _candidateDtoRepository.GetCorrespondingCheckUpInfos( id ).UnwrapResult<IEnumerable<CheckUpInfo>>()
                .Adapt<IEnumerable<CheckUpInfo>>().To<IEnumerable<CheckUpInfo>>();
        }
    }
}
