/*
 * Builds VisitChildEntityAdapter instances for int-keyed entities that implement
 * IVisitChildEntity, each one receiving the single CheckUpDbContext this factory was constructed
 * with.
 */
using Checkup.Core.Entities.Interfaces;
using Checkup.Server.Adapters.Operations;

namespace Checkup.Server.Adapters
{
    public class VisitChildEntityAdapterFactory : IVisitChildEntityAdapterFactory
    {
        private readonly Databases.CheckUpDbContext _checkUpDbContext;

        public VisitChildEntityAdapterFactory(Databases.CheckUpDbContext checkUpDbContext)
        {
            _checkUpDbContext = checkUpDbContext;
        }
        public VisitChildEntityAdapter<TEntity> Get<TEntity>() where TEntity : class, IEntity<int>, IVisitChildEntity
        {
            return new VisitChildEntityAdapter<TEntity>(_checkUpDbContext);
        }
    }
}
