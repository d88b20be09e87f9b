/*
 * Generic repository contract for entities keyed by a contravariant TPrimaryKey; reads and saves
 * emit a Response paired with the entity, while deletes emit only a Response.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Entities.Interfaces;
using System;

namespace Checkup.Client.Core.Repositories.Abstracts
{
    public interface IDtoRepository<TEntity, in TPrimaryKey> where TEntity : class, IEntity<TPrimaryKey>
    {
        IObservable<(Response Response, TEntity Result)> GetByIdAsync(TPrimaryKey id);
        IObservable<(Response Response, TEntity Result)> AddOrUpdateAsync(TEntity entity);
        IObservable<Response> DeleteAsync(TPrimaryKey id);
    }
}
