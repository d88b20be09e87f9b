/*
 * Contract that supplies a VisitChildEntityAdapter for a chosen entity type keyed by int.
 */
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Server.Adapters.Operations
{
    public interface IVisitChildEntityAdapterFactory
    {
        VisitChildEntityAdapter<TEntity> Get<TEntity>() where TEntity : class, IEntity<int>, IVisitChildEntity;
    }
}
