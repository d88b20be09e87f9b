/*
 * Gives every Guid-keyed record type the same three server calls, and the subclass supplies only
 * the route segment. Each method builds a relative url from API_PATH and hands it to the shared
 * NetworkClient, which sends nothing until the returned observable is subscribed.
 */
using System;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Client.Core.Http
{
    /// <summary>
    /// The server's parent routes under API_PATH: GET {API_PATH}/{id}, POST {API_PATH} (insert or
    /// update), DELETE {API_PATH}/{id}.
    /// </summary>
    public abstract class GuidDtoRepository<TDto> : IGuidDtoRepository<TDto> where TDto : class, IEntity<Guid>
    {
        /// <summary>
        /// Protected so subclasses can add routes of their own, as the session list does.
        /// </summary>
        protected readonly NetworkClient _http;

        protected abstract string API_PATH { get; }

        protected GuidDtoRepository(NetworkClient http)
        {
            _http = http;
        }

        public IObservable<(Response Response, TDto Result)> GetByIdAsync(Guid id)
        {
            return _http.GetJsonAsync<TDto>($"{API_PATH}/{id}");
        }

        public IObservable<(Response Response, TDto Result)> AddOrUpdateAsync(TDto entity)
        {
            return _http.PostJsonAsync(API_PATH, entity);
        }

        public IObservable<Response> DeleteAsync(Guid id)
        {
            return _http.DeleteAsync($"{API_PATH}/{id}");
        }
    }
}
