using Checkup.Core.Entities.Interfaces;
using Checkup.Server.Adapters;
using Checkup.Server.Adapters.Operations;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Checkup.Server.Controllers.Operations.Abstract
{
    /// <summary>
    /// Get, add or update, and delete of a parent entity by its own key, under the route of the
    /// derived controller.
    /// </summary>
    [ApiController]
    public abstract class ParentControllerBase<TEntity, TDto, TKey> : ControllerBase
        where TEntity : class, IEntity<TKey>
    {
        /// <summary>
        /// Built once per controller instance from the request-scoped factory, so it works on that
        /// request's context.
        /// </summary>
        protected readonly ParentEntityAdapter<TEntity, TKey> _adapter;

        protected ParentControllerBase(IParentEntityAdapterFactory factory)
        {
            _adapter = factory.Get<TEntity, TKey>();
        }

        /// <summary>
        /// This is a hook for derived controllers that need more than a plain Mapster copy from DTO
        /// to entity.
        /// </summary>
        protected virtual TEntity InsertOrUpdateAdaptationOverride(TDto dto)
        {
            return dto.Adapt<TEntity>();
        }

        /// <summary>
        /// {id} must convert to TKey; with ApiController, a value that fails model binding answers
        /// 400 before the action runs.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<IActionResult> GetById(TKey id)
        {
            var entity = await _adapter.GetById(id);
            if (entity != null)
            {
                return Ok(entity.Adapt<TDto>());
            }

            return NotFound();
        }

        /// <summary>
        /// PATCH, POST and PUT all reach this same action, and the adapter decides whether the body
        /// is added or updated.
        /// </summary>
        [HttpPatch]
        [HttpPost]
        [HttpPut]
        public async Task<IActionResult> InsertOrUpdate([FromBody] TDto data)
        {
            var (result, newEntity, exception) = await _adapter.AddOrUpdateEntity(InsertOrUpdateAdaptationOverride(data));

            switch (result)
            {
                case AdapterOperationResult.Succeed:
                    return Ok(newEntity.Adapt<TDto>());
                case AdapterOperationResult.Conflict:
                    // The 409 body carries the entity the adapter returned, mapped back to the
                    // DTO.
                    return Conflict(newEntity.Adapt<TDto>());
                case AdapterOperationResult.NotFound:
                    return NotFound();
                case AdapterOperationResult.Error:
                    return StatusCode(500, exception.Message);
            }

            // Reached only when the result is none of the four cases above.
            return StatusCode(500);
        }

        [HttpDelete("{id}")]
        public async Task<IActionResult> DeleteById(TKey id)
        {
            var (result, exception) = await _adapter.DeleteById(id);
            // Any result other than Succeed or NotFound answers 500 with the exception's message.
            return (result) switch
            {
                AdapterOperationResult.Succeed => NoContent(),
                AdapterOperationResult.NotFound => NotFound(),
                _ => StatusCode(500, exception.Message)
            };
        }
    }
}
