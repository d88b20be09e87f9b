/*
 * Guid-keyed counterpart of the visit-child service: entities are mapped to DTOs with Mapster,
 * sent through an IDtoRepository, and replies are mapped back. TrySave returns the Response
 * together with the entity. Save and LoadById emit only the entity after UnwrapResult.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Client.Core.Extensions;
using Checkup.Core.Entities.Interfaces;
using System;
using System.Reactive.Linq;
using Mapster;

namespace Checkup.Client.Core.Services.Abstracts;

public class ParentEntityServiceBase<TEntity, TDto> : IEntityService<TEntity, Guid> where TEntity : class, IEntity<Guid>
    where TDto : class, IEntity<Guid>
{
    public ParentEntityServiceBase(IDtoRepository<TDto,Guid> dtoRepository)
    {
        _dtoRepository = dtoRepository;
    }

    /// <summary>
    /// Protected and not readonly so a derived constructor can replace it, as CheckupSessionService
    /// does.
    /// </summary>
    protected IDtoRepository<TDto,Guid> _dtoRepository;
    public IObservable<TEntity> Save(TEntity entity)
    {
        return _dtoRepository.AddOrUpdateAsync(entity.Adapt<TDto>()).UnwrapResult().Adapt<TDto>().To<TEntity>();
    }

    public IObservable<(Response response, TEntity entity)> TrySave(TEntity entity)
    {
        return _dtoRepository.AddOrUpdateAsync(entity.Adapt<TDto>()).Select(r => (r.Response, r.Result.Adapt<TEntity>()));
    }

    public IObservable<TEntity> LoadById(Guid id)
    {
        return _dtoRepository.GetByIdAsync(id).UnwrapResult().Adapt<TDto>().To<TEntity>();
    }

    public IObservable<Response> Delete(TEntity entity)
    {
        return _dtoRepository.DeleteAsync(entity.Id);
    }
}
