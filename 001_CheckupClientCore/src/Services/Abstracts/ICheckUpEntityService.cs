/*
 * Service contract for entities loaded by Visit; Save emits just the entity, TrySave also surfaces
 * the Response, and Delete emits only the Response.
 */
using Checkup.Client.Core.Http;
using Checkup.Core.Entities.Operations;
using System;

namespace Checkup.Client.Core.Services.Abstracts
{
    public interface ICheckUpEntityService<TEntity>
    {
        IObservable<TEntity> Save(TEntity entity);
        IObservable<(Response response, TEntity entity)> TrySave(TEntity entity);
        IObservable<TEntity> LoadByCheckUp(Visit visit);
        IObservable<Response> Delete(TEntity entity);
    }
}
