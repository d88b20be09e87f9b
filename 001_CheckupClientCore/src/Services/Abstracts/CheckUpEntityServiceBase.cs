/*
 * Generic service for records that hang off a visit: entities are converted to DTOs with Mapster,
 * sent through an IChildDtoRepository, and replies are converted back. TrySave keeps the server
 * Response next to the mapped entity. Save and LoadByCheckUp pass the reply through the
 * UnwrapResult, Adapt and To extensions and emit only the entity.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Client.Core.Extensions;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations;
using System;
using System.Reactive.Linq;
using Mapster;

namespace Checkup.Client.Core.Services.Abstracts;

public class CheckUpEntityServiceBase<TEntity,TDto>: ICheckUpEntityService<TEntity> 
    where TEntity: class, IEntity<int>, IVisitChildEntity 
    where TDto : class, IEntity<int>, IVisitChildEntity
{
    protected readonly IChildDtoRepository<TDto> _dtoRepository;
    public CheckUpEntityServiceBase(IChildDtoRepository<TDto> dtoRepository)
    {
        _dtoRepository = dtoRepository;
    }

    public IObservable<(Response response, TEntity entity)> TrySave(TEntity entity)
    {
        return _dtoRepository.AddOrUpdateAsync(entity.Adapt<TDto>())
                    .Select(r => (r.Response, r.Result.Adapt<TEntity>()));
    }

    public IObservable<TEntity> Save(TEntity entity)
    {
        return _dtoRepository.AddOrUpdateAsync(entity.Adapt<TDto>())
                    .UnwrapResult().Adapt<TDto>().To<TEntity>();
    }

    public IObservable<TEntity> LoadByCheckUp(Visit visit)
    {
        return _dtoRepository.GetByCheckUpIdAsync(visit.Id).UnwrapResult().Adapt<TDto>().To<TEntity>();
    }

    public IObservable<Response> Delete(TEntity entity)
    {
        // Deletes by VisitId, so the child record is addressed through the visit it belongs to
        // rather than by its own int Id.
        return _dtoRepository.DeleteAsync(entity.VisitId);
    }
}
