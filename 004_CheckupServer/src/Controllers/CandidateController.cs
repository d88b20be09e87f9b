/*
 * Answers candidate lookups over HTTP under api/candidate, next to whatever the generic parent
 * base provides for Candidate entities keyed by Guid. The searches by name text, id and hospital
 * number, and the visit listings, query the injected CheckUpDbContext directly instead of going
 * through the adapter factory handed to the base. Mapster's ProjectToType turns entities into
 * CandidateDto inside the database query, while CheckUpInfo, CheckUpSummary and CandidateInfo are
 * built by hand. Both date-range endpoints take an optional upper bound that falls back to the
 * server's local current time.
 */
using Checkup.Core.Dtos;
using Checkup.Core.Entities;
using Checkup.Core.Models.Queries;
using Checkup.Server.Adapters;
using Checkup.Server.Controllers.Operations.Abstract;
using Checkup.Server.Databases;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Checkup.Server.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class CandidateController : ParentControllerBase<Candidate, CandidateDto, Guid>
    {
        /// <summary>
        /// Used only by this class's own query endpoints; the base receives just the adapter
        /// factory.
        /// </summary>
        private readonly CheckUpDbContext _checkUpDbContext;

        public CandidateController(CheckUpDbContext checkUpDbContext, IParentEntityAdapterFactory factory) : base(factory)
        {
            _checkUpDbContext = checkUpDbContext;
        }

        [HttpGet("search/{searchText}")]
        public Task<CandidateDto[]> SearchCandidateBySearchStringAsync(string searchText)
        {
            // Turns percent escapes such as %20 back into characters, so the database compares
            // against the plain search text.
            var decodedSearchText = Uri.UnescapeDataString(searchText);

            // Name and Surname are joined with no separator, so Name "Ann" and Surname "Lee"
            // become "AnnLee": "nnLe" matches, but "Ann Lee" with a space does not. No match gives
            // an empty array, not a 404.
            return _checkUpDbContext.Candidates.Where(c => (c.Name + c.Surname).Contains(decodedSearchText)).ProjectToType<CandidateDto>().ToArrayAsync();
        }

        /// <summary>
        /// Same method name as the text search but a separate route, and only segments that parse
        /// as a Guid match it. The result is an array with zero or one element rather than a 404.
        /// </summary>
        [HttpGet("id/{id:guid}")]
        public Task<CandidateDto[]> SearchCandidateBySearchStringAsync(Guid id)
        {
            return _checkUpDbContext.Candidates.Where(c => c.Id == id)
                .ProjectToType<CandidateDto>()
                .ToArrayAsync();
        }

        [HttpGet("hospitalNumber/{hospitalNumber}")]
        public async Task<IActionResult> GetCandidateBySearchStringAsync(string hospitalNumber)
        {
            var decodedHospitalNumber = Uri.UnescapeDataString(hospitalNumber);

            // Takes the first candidate whose hospital number is exactly equal; no ordering is
            // applied when several match.
            var candidateDto = await _checkUpDbContext.Candidates.Where(c => c.HospitalNumber == decodedHospitalNumber)
                .ProjectToType<CandidateDto>()
                .FirstOrDefaultAsync();

            if(candidateDto is null)
            {
                // The message echoes the route value as received, before decoding.
                return NotFound(hospitalNumber + " is not existed");
            }

            return Ok(candidateDto);
        }

        [HttpGet("id/{candidateId:guid}/checkupinfos")]
        public async Task<IEnumerable<CheckUpInfo>> ListAllCheckUpsByCandidateIdAsync(Guid candidateId)
        {
            // Nothing is saved, so entities are not tracked; Include loads the CheckUps collection
            // in the same query, and the list is then shaped in memory.
            var candidate = await _checkUpDbContext.Candidates
                .AsNoTracking()
                .Where(c => c.Id == candidateId)
                .Include(c => c.CheckUps)
                .FirstOrDefaultAsync();

            if (candidate is null)
            {
                // The declared return type is a collection, so the 404 is set on the response
                // directly and an empty array still goes out as the body.
                Response.StatusCode = 404;
                return Array.Empty<CheckUpInfo>();
            }

            // Newest visit first.
            return candidate.CheckUps
                .OrderByDescending(c => c.VisitDate)
                .Select(p =>
                new CheckUpInfo
                {
                    CheckUpDate = p.VisitDate,
                    VisitType = p.VisitType,
                    Id = p.Id,
                    CandidateId = p.CandidateId
                }).ToArray();
        }

        [HttpGet("summary/date/{from:datetime}/{to:datetime?}")]
        public Task<CheckUpSummary[]> GetCandidateSummariesInDateRange(DateTime from, DateTime? to)
        {
            // Both bounds are inclusive, and a missing upper bound means up to the moment of the
            // request, in server local time.
            to ??= DateTime.Now;

            // Each visit in range yields one summary with candidate fields, company and
            // department, and the whole child records copied in as entities.
            return _checkUpDbContext.Visits
                .Include(p => p.PhysicalExamination)
                .Include(p => p.Spirometry)
                .Include(p => p.Audiometry)
                .Include(p => p.VisionTest)
                .Include(p => p.OccupationalInformation)
                .Include(p => p.Candidate)
                .Include(p => p.OccupationalVisionTest)
                .AsNoTracking()
                .Where(c => c.VisitDate >= from && c.VisitDate <= to)
                .Select(c => new CheckUpSummary
                {
                    CandidateId = c.CandidateId,
                    CheckUpId = c.Id,
                    CheckUpDate = c.VisitDate,
                    VisitType = c.VisitType,
                    BirthDate = c.Candidate.BirthDate,
                    HospitalNumber = c.Candidate.HospitalNumber,
                    Name = c.Candidate.Name,
                    Surname = c.Candidate.Surname,
                    Gender = c.Candidate.Gender,
                    Company = c.OccupationalInformation.Company,
                    Department = c.OccupationalInformation.Department,
                    PhysicalExamination = c.PhysicalExamination,
                    Spirometry = c.Spirometry,
                    Audiometry = c.Audiometry,
                    VisionTest = c.VisionTest,
                    OccupationalVisionTest = c.OccupationalVisionTest,
                }).ToArrayAsync();
        }

        [HttpGet("date/{from:datetime}/{to:datetime?}")]
        public Task<CandidateInfo[]> GetCandidateInDateRange(DateTime from, DateTime? to)
        {
            to ??= DateTime.Now;

            // Lighter form of the summary query: the same date filter and candidate fields,
            // without occupational or examination data, with c.Candidate read through the
            // navigation inside the projection.
            return _checkUpDbContext.Visits.AsNoTracking()
                .Where(c => c.VisitDate >= from && c.VisitDate <= to)
                .Select(c => new CandidateInfo
                {
                    CandidateId = c.CandidateId,
                    CheckUpId = c.Id,
                    CheckUpDate = c.VisitDate,
                    VisitType = c.VisitType,
                    BirthDate = c.Candidate.BirthDate,
                    HospitalNumber = c.Candidate.HospitalNumber,
                    Name = c.Candidate.Name,
                    Surname = c.Candidate.Surname,
                    Gender = c.Candidate.Gender,
                }).ToArrayAsync();
        }

    }
}
