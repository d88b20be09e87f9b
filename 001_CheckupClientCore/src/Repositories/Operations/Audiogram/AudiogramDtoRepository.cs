/*
 * Audiograms use the visit-child routes under audiogram and add a lookup across visits by
 * candidate.
 */
using System;
using System.Collections.Generic;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Dtos;
using Checkup.Core.Models.Queries;

namespace Checkup.Client.Core.Repositories.Operations.Audiogram
{
    public class AudiogramDtoRepository : ChildDtoRepository<AudiogramDataDto>, IAudiogramDtoRepository
    {
        protected override string API_PATH { get; } = "audiogram";

        public AudiogramDtoRepository(NetworkClient http) : base(http)
        {
        }

        /// <summary>
        /// Keyed by the candidate's Guid rather than a visit id: GET
        /// checkup/candidate/{CandidateId}/audiogram. Any answer except OK or Conflict leaves
        /// Result null.
        /// </summary>
        public IObservable<(Response Response, IEnumerable<AudiometryInfo> Result)> GetAllByCandidateIdAsync(Guid CandidateId)
        {
            return _http.GetJsonAsync<IEnumerable<AudiometryInfo>>($"checkup/candidate/{CandidateId}/{API_PATH}");
        }
    }
}
