/*
 * Builds a ParentEntityAdapter for any entity type and key, every adapter from one factory sharing
 * the single CheckUpDbContext passed in, and therefore the same change tracker and connection.
 */
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Server.Adapters
{
    public class ParentEntityAdapterFactory : IParentEntityAdapterFactory
    {
        private readonly Databases.CheckUpDbContext _checkUpDbContext;

        public ParentEntityAdapterFactory(Databases.CheckUpDbContext checkUpDbContext)
        {
            _checkUpDbContext = checkUpDbContext;
        }

        public ParentEntityAdapter<TEntity,TPrimaryKey> Get<TEntity,TPrimaryKey>() 
            where TEntity : class,IEntity<TPrimaryKey>
        {
            // A new adapter is created on each call; nothing is cached.
            return new ParentEntityAdapter<TEntity,TPrimaryKey>(_checkUpDbContext);
        }
    }

}
