/*
 * Repository contract for VisitDto with int ids; besides the get, save and delete observables,
 * UrlWithId maps an id to a string.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Dtos;
using System;

namespace Checkup.Client.Core.Repositories
{
    public interface ICheckUpDtoRepository
    {
        string UrlWithId(int id);
     
        IObservable<(Response Response, VisitDto Result)> GetByIdAsync(int id);
        IObservable<(Response Response, VisitDto Result)> AddOrUpdateAsync(VisitDto entity);
        IObservable<Response> DeleteAsync(int id);
    }
}
