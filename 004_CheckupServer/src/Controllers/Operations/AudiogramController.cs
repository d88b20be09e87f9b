using Checkup.Core.Dtos;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Models.Queries;
using Checkup.Server.Adapters.Operations;
using Checkup.Server.Controllers.Operations.Abstract;
using Checkup.Server.Databases;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Checkup.Server.Controllers.Operations
{
    public class AudiogramController :
        CheckUpChildrenControllerBase<AudiogramData, AudiogramDataDto>
    {
        private readonly CheckUpDbContext _checkUpDbContext;

        /// <summary>
        /// Both this context and the one behind the base adapters come from the same request scope,
        /// so they are one instance.
        /// </summary>
        public AudiogramController(CheckUpDbContext checkUpDbContext, IVisitChildEntityAdapterFactory factory) : base(factory)
        {
            _checkUpDbContext = checkUpDbContext;
        }

        /// <summary>
        /// Every audiogram of the candidate's visits, newest visit first.
        /// </summary>
        [HttpGet("candidate/{candidateId:guid}/[controller]")]
        public Task<AudiometryInfo[]> ListAllByCandidateIdAsync(Guid candidateId)
        {
            // This list is read-only, hence no tracking. It returns the Audiometry entities
            // themselves rather than DTOs. Visits without audiometry are skipped, and visits on
            // the same VisitDate come back in no defined order.
            return _checkUpDbContext.Visits
                .AsNoTracking()
                .Where(c => c.CandidateId == candidateId && c.Audiometry != null)
                .OrderByDescending(c => c.VisitDate)
                .Select(c => new AudiometryInfo
                {
                    Id = c.Id,
                    CandidateId = c.CandidateId,
                    CheckUpDate = c.VisitDate,
                    VisitType = c.VisitType,
                    Audiometry = c.Audiometry
                }).ToArrayAsync();
        }
    }
}
