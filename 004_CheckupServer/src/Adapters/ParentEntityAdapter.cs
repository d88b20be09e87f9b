/*
 * Generic data access over one EF Core entity set through a shared CheckUpDbContext, reporting
 * write outcomes as an AdapterOperationResult tuple instead of throwing. Reads run untracked and
 * are materialized at once. AddOrUpdateEntity inserts when the key is unset; otherwise it loads
 * the stored row, copies the incoming values onto it and pins its original RowVersion to the
 * caller's, so a stale version comes back as Conflict with the current database values. DeleteById
 * loads the row first and reports NotFound when it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Checkup.Core.Entities.Interfaces;
using Checkup.Server.Adapters.Operations;
using Microsoft.EntityFrameworkCore;

namespace Checkup.Server.Adapters
{
    public class ParentEntityAdapter<TEntity,TPrimaryKey> where TEntity : class,IEntity<TPrimaryKey>
    {
        readonly Databases.CheckUpDbContext _checkUpDbContext;

        public ParentEntityAdapter(Databases.CheckUpDbContext checkUpDbContext)
        {
            _checkUpDbContext = checkUpDbContext;
        }
        public async Task<IEnumerable<TResult>> Query<TResult>(Func<IQueryable<TEntity>,IQueryable<TResult>> func)
        {
            // The caller's function composes onto the untracked set, so filtering and projection
            // run in the database; ToArrayAsync executes the query before returning.
            return await func(_checkUpDbContext.Set<TEntity>().AsNoTracking()).ToArrayAsync();
        }

        public Task<TEntity> GetById(TPrimaryKey id)
        {
            // Yields null when no row matches the key.
            return _checkUpDbContext.Set<TEntity>().AsNoTracking().Where(c => c.Id.Equals(id)).SingleOrDefaultAsync();
        }

        public async Task<(AdapterOperationResult dataOperationResult, TEntity updatedEntity, Exception exception)> AddOrUpdateEntity(TEntity entity)
        {
            // IsKeySet is false when the key still holds its CLR default, for example Guid.Empty
            // or 0, so such entities are inserted as new rows.
            if (!_checkUpDbContext.Entry(entity).IsKeySet)
            {
                
                 _checkUpDbContext.Set<TEntity>().Add(entity);
            }
            
            else
            {
                // FindAsync returns a tracked instance, so the values copied below become an
                // update of that row.
                var updatedEntity = await _checkUpDbContext.Set<TEntity>().FindAsync(entity.Id);
                // When no row has this key, nothing is saved and NotFound is returned.
                if (updatedEntity is null)
                {
                    return (AdapterOperationResult.NotFound, null, null);
                }
                else
                {
                    _checkUpDbContext.Entry(updatedEntity).CurrentValues.SetValues(entity);
                    // Pinning the original RowVersion to the caller's value makes the concurrency
                    // check compare against the version the client read, not the one just loaded,
                    // so an edit made in between raises DbUpdateConcurrencyException.
                    _checkUpDbContext.Entry(updatedEntity).OriginalValues["RowVersion"] = entity.RowVersion;
                    // The tracked row gets the new RowVersion on save, so it is the one handed back.
                    entity = updatedEntity;
                }
            }
            try
            {
                await _checkUpDbContext.SaveChangesAsync();
            }
            catch (DbUpdateConcurrencyException e)
            {
                foreach (var entityEntry in e.Entries)
                {
                    // Only the first failed entry of this entity type is used; its current stored
                    // values are returned so the caller can see what it conflicted with.
                    if (entityEntry.Entity is TEntity primaryEntity)
                    {
                        var databaseValues = entityEntry.GetDatabaseValues();
                        return (AdapterOperationResult.Conflict,(TEntity) databaseValues.ToObject(),null);
                    }
                }

                // No failed entry of this type, so the exception is handed back as a plain error.
                return (AdapterOperationResult.Error, null, e);
            }
            catch (Exception exception)
            {
                return (AdapterOperationResult.Error, null, exception);
            }
            return (AdapterOperationResult.Succeed, entity, null);
        }

        public async Task<(AdapterOperationResult dataOperationResult, Exception exception)> DeleteById(TPrimaryKey id)
        {
            var entity = await _checkUpDbContext.Set<TEntity>().FindAsync(id);
            if (entity is not null)
            {
                _checkUpDbContext.Set<TEntity>().Remove(entity);
            }
            else
            {
                return (AdapterOperationResult.NotFound,null);
            }

            try
            {
                await _checkUpDbContext.SaveChangesAsync();
            }
            catch (DbUpdateException dbUpdateException)
            {
                return (AdapterOperationResult.Error,dbUpdateException);
            }

            return (AdapterOperationResult.Succeed, null);
        }
    }
}
