/*
 * Exposes Participant entities, keyed by Guid, at api/Participant and maps them to ParticipantDto;
 * all endpoints come from ParentControllerBase, which works through the adapter factory passed to
 * it.
 */
using Checkup.Core.Dtos.Checkups;
using Checkup.Core.Entities.Checkups;
using Checkup.Server.Adapters;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;
using Checkup.Server.Databases;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace Checkup.Server.Controllers.Checkups
{
	[ApiController]
	[Route("api/[controller]")]
	public class ParticipantController : ParentControllerBase<Participant,ParticipantDto,System.Guid>
	{
		private readonly CheckUpDbContext _checkUpDbContext;

		public ParticipantController(IParentEntityAdapterFactory factory) : base(factory)
		{
		}    
		
	}
}
