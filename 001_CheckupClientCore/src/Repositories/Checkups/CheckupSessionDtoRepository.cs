/*
 * Checkup sessions use the inherited Guid routes under session and add one list call.
 */
using System;
using System.Collections.Generic;
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos.Checkups;

namespace Checkup.Client.Core.Repositories.Checkups
{
    public class CheckupSessionDtoRepository : GuidDtoRepository<CheckupSessionDto>, ICheckupSessionDtoRepository
    {
        protected override string API_PATH { get; } = "session";

        public CheckupSessionDtoRepository(NetworkClient http) : base(http)
        {
        }

        /// <summary>
        /// GET session/list reads the sessions as one JSON array; any answer except OK or Conflict
        /// leaves Result null.
        /// </summary>
        public IObservable<(Response Response, IList<CheckupSessionDto> Result)> ListAsync()
        {
            return _http.GetJsonAsync<IList<CheckupSessionDto>>($"{API_PATH}/list");
        }
    }
}
