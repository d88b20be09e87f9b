/*
 * Gives each per-visit record type the same three calls, keyed by the visit's int id, and the
 * subclass supplies only the route segment. For API_PATH lab and visit 12, reading and deleting
 * both use checkup/id/12/lab. Saving posts to checkup/lab with no visit id in the url.
 */
using System;
using Checkup.Client.Core.Http;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Client.Core.Repositories.Abstracts
{
    /// <summary>
    /// The server's visit-child routes: GET checkup/id/{visitId}/{API_PATH}, POST
    /// checkup/{API_PATH} (insert or update), DELETE checkup/id/{visitId}/{API_PATH}.
    /// </summary>
    public abstract class ChildDtoRepository<TDto> : IChildDtoRepository<TDto> where TDto : class, IEntity<int>, IVisitChildEntity
    {
        protected readonly NetworkClient _http;

        protected abstract string API_PATH { get; }

        protected ChildDtoRepository(NetworkClient http)
        {
            _http = http;
        }

        public IObservable<(Response Response, TDto Result)> GetByCheckUpIdAsync(int checkUpId)
        {
            return _http.GetJsonAsync<TDto>($"checkup/id/{checkUpId}/{API_PATH}");
        }

        public IObservable<(Response Response, TDto Result)> AddOrUpdateAsync(TDto entity)
        {
            return _http.PostJsonAsync($"checkup/{API_PATH}", entity);
        }

        public IObservable<Response> DeleteAsync(int checkUpId)
        {
            return _http.DeleteAsync($"checkup/id/{checkUpId}/{API_PATH}");
        }
    }
}
