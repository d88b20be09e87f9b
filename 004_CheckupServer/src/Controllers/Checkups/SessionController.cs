/*
 * Serves CheckupSession entities at api/Session with Guid keys through ParentControllerBase, and
 * adds a list endpoint that reads sessions straight from the context rather than through an
 * adapter.
 */
using System.Threading.Tasks;
using Checkup.Core.Dtos.Checkups;
using Checkup.Core.Entities.Checkups;
using Checkup.Server.Adapters;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;
using Checkup.Server.Databases;
using Mapster;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;

namespace Checkup.Server.Controllers.Checkups
{
	[ApiController]
	[Route("api/[controller]")]
	public class SessionController : ParentControllerBase<CheckupSession,CheckupSessionDto,System.Guid>
	{
		private readonly CheckUpDbContext _checkUpDbContext;

		/// <summary>
		/// The context is injected alongside the factory only to serve the list endpoint.
		/// </summary>
		public SessionController(CheckUpDbContext checkUpDbContext, IParentEntityAdapterFactory factory) : base(factory)
		{
			_checkUpDbContext = checkUpDbContext;
		}
        [HttpGet("list")]
        public Task<CheckupSessionDto[]> ListCheckupSessions()
        {
	        // ProjectToType turns the Mapster mapping into part of the query, so only the DTO's
	        // columns are selected, and AsNoTracking leaves the context's change tracker
	        // untouched.
	        return _checkUpDbContext
		        .CheckupSessions
		        .AsNoTracking()
		        .ProjectToType<CheckupSessionDto>()
		        .ToArrayAsync();
            
        }
    }
}
