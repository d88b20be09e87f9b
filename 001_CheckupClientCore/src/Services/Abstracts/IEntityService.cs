/*
 * Generic service contract that loads by a contravariant primary key; Save emits only the entity,
 * while TrySave pairs it with the Response.
 */
using Checkup.Client.Core.Http;
using System;

namespace Checkup.Client.Core.Services.Abstracts
{
    public interface IEntityService<TEntity, in TPrimaryKey>
    {
        IObservable<TEntity> Save(TEntity entity);
        IObservable<(Response response, TEntity entity)> TrySave(TEntity entity);
        IObservable<TEntity> LoadById(TPrimaryKey id);
        IObservable<Response> Delete(TEntity entity);
    }
}
