/*
 * Visits are keyed by int and call NetworkClient directly rather than through a generic base.
 * Reading and deleting go to checkup/{id}, and saving posts to checkup. UrlWithId is public, so
 * other code can build the same address; for id 7 it gives checkup/7, which is resolved against
 * ServerUrl.
 */
using System;
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos;

namespace Checkup.Client.Core.Repositories
{
    /// <summary>
    /// Visits on the server's parent routes under "checkup".
    /// </summary>
    public class CheckUpDtoRepository : ICheckUpDtoRepository
    {
        private const string API_PATH = "checkup";
        private readonly NetworkClient _http;

        public CheckUpDtoRepository(NetworkClient http)
        {
            _http = http;
        }

        public string UrlWithId(int id) => $"{API_PATH}/{id}";

        public IObservable<(Response Response, VisitDto Result)> GetByIdAsync(int id)
        {
            return _http.GetJsonAsync<VisitDto>(UrlWithId(id));
        }

        public IObservable<(Response Response, VisitDto Result)> AddOrUpdateAsync(VisitDto entity)
        {
            return _http.PostJsonAsync(API_PATH, entity);
        }

        public IObservable<Response> DeleteAsync(int id)
        {
            return _http.DeleteAsync(UrlWithId(id));
        }
    }
}
