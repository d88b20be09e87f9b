/*
 * Shared base for controllers that each own one child record of a visit, addressed by visit id.
 * The api/checkup prefix plus the [controller] token gives routes such as
 * api/checkup/id/5/Spirometry for SpirometryController. Requests convert between TDto and TEntity
 * with Mapster and hand storage to a VisitChildEntityAdapter, taken from the factory once per
 * controller instance. The adapter's result value picks the HTTP status.
 */
using Checkup.Core.Entities.Interfaces;
using Checkup.Server.Adapters.Operations;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Checkup.Server.Controllers.Operations.Abstract
{
    [ApiController]
    [Route("api/checkup")]
    public abstract class CheckUpChildrenControllerBase<TEntity, TDto> : ControllerBase
        where TEntity : class, IEntity<int>, IVisitChildEntity
    {
        protected readonly VisitChildEntityAdapter<TEntity> _adapter;
        protected CheckUpChildrenControllerBase(IVisitChildEntityAdapterFactory factory)
        {
            _adapter = factory.Get<TEntity>();
        }

        [HttpGet("id/{checkUpId:int}/[controller]")]
        public async Task<IActionResult> GetByCheckUpId(int checkUpId)
        {
            var entity = await _adapter.GetByCheckUpId(checkUpId);
            if (entity != null)
            {
                return Ok(entity.Adapt<TDto>());
            }
            else
            {
                return NotFound();
            }
        }

        /// <summary>
        /// One action serves PATCH, POST and PUT; the adapter, not the verb, decides between insert
        /// and update.
        /// </summary>
        [HttpPatch("[controller]")]
        [HttpPost("[controller]")]
        [HttpPut("[controller]")]
        public async Task<IActionResult> InsertOrUpdateByCheckUpId([FromBody] TDto data)
        {
            var (result, newEntity, exception) = await _adapter.AddOrUpdateEntity(data.Adapt<TEntity>());

            switch (result)
            {
                case AdapterOperationResult.Succeed:
                    return Ok(newEntity.Adapt<TDto>());
                case AdapterOperationResult.Conflict:
                    // The body is the conflicting entity that the adapter returned.
                    return Conflict(newEntity.Adapt<TDto>());
                case AdapterOperationResult.NotFound:
                    return NotFound("This VisitId is not exist, yet.");

                case AdapterOperationResult.Error:
                    return StatusCode(500, exception.Message);
            }

            // Reached only by a result value that no case handles.
            return StatusCode(500);
        }

        [HttpDelete("id/{checkUpId:int}/[controller]")]
        public async Task<IActionResult> DeleteByCheckUpId(int checkUpId)
        {
            var (result, exception) = await _adapter.DeleteByCheckUpId(checkUpId);
            // Any result other than Succeed or NotFound becomes a 500 that carries the exception
            // message.
            return (result) switch
            {
                AdapterOperationResult.Succeed => Ok(),
                AdapterOperationResult.NotFound => NotFound(),
                _ => StatusCode(500, exception.Message)
            };
        }
    }
}
