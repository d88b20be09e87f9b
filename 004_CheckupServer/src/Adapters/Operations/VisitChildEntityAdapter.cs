/*
 * Reads, saves and deletes rows of one entity type tied to a visit, all through the
 * CheckUpDbContext passed in at construction. Reads run without tracking, so the entities they
 * return are detached from the context. Writes report their outcome as an AdapterOperationResult
 * together with the saved or current entity or the caught exception. Missing rows, concurrency
 * conflicts and failed saves come back as results instead of being thrown.
 */
using Checkup.Core.Entities.Interfaces;
using Checkup.Server.Databases;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Checkup.Server.Adapters.Operations
{
    public class VisitChildEntityAdapter<TEntity> where TEntity : class, IEntity<int>, IVisitChildEntity
    {
        private readonly CheckUpDbContext _checkUpDbContext;

        public VisitChildEntityAdapter(CheckUpDbContext checkUpDbContext)
        {
            _checkUpDbContext = checkUpDbContext;
        }

        /// <summary>
        /// The caller shapes the untracked set, for example q =&gt; q.Select(x =&gt; x.Id), and the
        /// result is materialized at once into an array.
        /// </summary>
        public async Task<IEnumerable<TResult>> Query<TResult>(Func<IQueryable<TEntity>, IQueryable<TResult>> func)
        {
            return await func(_checkUpDbContext.Set<TEntity>().AsNoTracking()).ToArrayAsync();
        }

        /// <summary>
        /// Returns null when no row has this id.
        /// </summary>
        public Task<TEntity> GetById(int id)
        {
            return _checkUpDbContext.Set<TEntity>()
                .AsNoTracking()
                .Where(c => c.Id == id)
                .SingleOrDefaultAsync();
        }

        /// <summary>
        /// Matches on VisitId, and SingleOrDefaultAsync gives null for no match but throws if more
        /// than one row shares the visit.
        /// </summary>
        public Task<TEntity> GetByCheckUpId(int checkupId)
        {
            return _checkUpDbContext.Set<TEntity>()
                .AsNoTracking()
                .Where(c => c.VisitId == checkupId)
                .SingleOrDefaultAsync();
        }

        public async Task<(AdapterOperationResult Result, TEntity Entity, Exception Exception)> AddOrUpdateEntity(TEntity entity)
        {
            // The parent visit must exist before the key is even looked at, otherwise NotFound is
            // returned with no entity.
            var visit = _checkUpDbContext.Visits.Find(entity.VisitId);
            if (visit is null)
            {
                return (AdapterOperationResult.NotFound, null, null);
            }
            // A key still at its default value, such as Id 0, is treated as a new row to insert.
            if (_checkUpDbContext.Entry(entity).IsKeySet == false)
            {
                _checkUpDbContext.Set<TEntity>().Add(entity);
            }
            else
            {
                var original = await _checkUpDbContext.Set<TEntity>().FindAsync(entity.Id);
                // When the key is set but no row has that id, nothing is saved and NotFound is
                // returned.
                if (original is null)
                {
                    return (AdapterOperationResult.NotFound, null, null);
                }
                else
                {
                    _checkUpDbContext.Entry(original).CurrentValues.SetValues(entity);
                    // Putting the caller's RowVersion into the original values makes the update
                    // check against the version the caller last read, so a row changed since then
                    // raises a concurrency exception.
                    _checkUpDbContext.Entry(original).OriginalValues["RowVersion"] = entity.RowVersion;
                    // The tracked row gets the new RowVersion on save, so it is the one handed back.
                    entity = original;
                }
            }

            try
            {
                await _checkUpDbContext.SaveChangesAsync();
            }
            catch (DbUpdateConcurrencyException ex)
            {
                // The first failed entry of this type is reloaded from the database and returned,
                // so the caller can see the current values.
                foreach (var entry in ex.Entries)
                {
                    if (entry.Entity is TEntity)
                    {
                        var serverValues = entry.GetDatabaseValues();
                        return (AdapterOperationResult.Conflict, (TEntity)serverValues.ToObject(), null);
                    }
                }

                // Conflicts that involve only other entity types are reported as Error, together
                // with the exception.
                return (AdapterOperationResult.Error, null, ex);
            }
            catch (Exception ex)
            {
                return (AdapterOperationResult.Error, null, ex);
            }
            return (AdapterOperationResult.Succeed, entity, null);
        }

        public async Task<(AdapterOperationResult Result, Exception Exception)> DeleteById(int id)
        {
            var original = await _checkUpDbContext.Set<TEntity>().FindAsync(id);
            if (original is not null)
            {
                _checkUpDbContext.Set<TEntity>().Remove(original);
            }
            else
            {
                return (AdapterOperationResult.NotFound, null);
            }
            // Only DbUpdateException is caught, and concurrency failures fall under it and become
            // Error; any other exception propagates to the caller.
            try
            {
                await _checkUpDbContext.SaveChangesAsync();
            }
            catch (DbUpdateException ex)
            {
                return (AdapterOperationResult.Error, ex);
            }
            return (AdapterOperationResult.Succeed, null);
        }

        public async Task<(AdapterOperationResult Result, Exception Exception)> DeleteByCheckUpId(int checkUpId)
        {
            // Takes the first row for the visit, so when several rows share it only one is removed
            // per call.
            var original = await _checkUpDbContext.Set<TEntity>().FirstOrDefaultAsync(p => p.VisitId == checkUpId);
            if (original is not null)
            {
                _checkUpDbContext.Set<TEntity>().Remove(original);
            }
            else
            {
                return (AdapterOperationResult.NotFound, null);
            }
            try
            {
                await _checkUpDbContext.SaveChangesAsync();
            }
            catch (DbUpdateException ex)
            {
                return (AdapterOperationResult.Error, ex);
            }
            return (AdapterOperationResult.Succeed, null);
        }
    }
}
