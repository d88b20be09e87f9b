/*
 * Repository contract for int-keyed DTOs that also implement IVisitChildEntity; reads and saves
 * emit a Response paired with the DTO, while deletes emit only a Response.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Entities.Interfaces;
using System;

namespace Checkup.Client.Core.Repositories.Abstracts
{
    public interface IChildDtoRepository<TDto> where TDto : class, IEntity<int>, IVisitChildEntity
    {
        IObservable<(Response Response, TDto Result)> GetByCheckUpIdAsync(int checkUpId);
        IObservable<(Response Response, TDto Result)> AddOrUpdateAsync(TDto entity);
        IObservable<Response> DeleteAsync(int checkUpId);
    }
}
