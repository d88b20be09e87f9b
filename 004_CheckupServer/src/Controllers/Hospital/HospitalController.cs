/*
 * Exposes hospital patient lookups, visit-to-doctor assignments, lab results and X-ray reports as
 * HTTP endpoints over one injected HospitalDbContext. Searches come in pairs: the "checkup"
 * variants and the plain variants share the same flow, where a citizen-ID search validates the ID,
 * resolves it to the first matching HN through PATIENT_REF and then runs the text search with that
 * HN. The text search treats input containing a digit, plus or slash as an HN and otherwise as a
 * name fragment matched against the concatenated first and last name. The visit endpoints add,
 * query and remove VNPRES rows keyed by visit number and doctor code.
 */
using Checkup.Core.Dtos.Hospitals;
using Checkup.Core.Entities.Hospital;
using Checkup.Server.Databases;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Checkup.Server.Controllers.Hospital
{
    /// <summary>
    /// The route resolves to "api/Hospital" from the controller name, so every endpoint below sits
    /// under that prefix.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class HospitalController : ControllerBase
    {
        /// <summary>
        /// Only data source for every endpoint; reads use AsNoTracking, and only the visit add and
        /// remove endpoints call SaveChangesAsync.
        /// </summary>
        private readonly HospitalDbContext _hospitalDbContext;
        /// <summary>
        /// Succeeds when any digit, plus sign or slash appears anywhere in the text, so "abc1"
        /// counts as an HN while "Somchai" does not.
        /// </summary>
        private Regex HNREGEX = new Regex(@"(\d+|\+|\/+)", RegexOptions.Compiled);

        /// <summary>
        /// Accepts strings made only of digits with at least two characters; the 13-character
        /// length is enforced separately in CheckCitizenId.
        /// </summary>
        private Regex ThaiIdRegEx = new Regex(@"(^[0-9]\d+$)", RegexOptions.Compiled);

        public HospitalController(HospitalDbContext hospitalDbContext)
        {
            _hospitalDbContext = hospitalDbContext;
        }

        /// <summary>
        /// Returns false for null, wrong length or non-digit input, then checks the last digit
        /// against a weighted sum of the first twelve using weights 13 down to 2. Example:
        /// "1234567890121" gives 1*13+2*12+...+2*2 = 352, 352 % 11 = 0, (11 - 0) % 10 = 1, which
        /// matches the final 1.
        /// </summary>
        private bool CheckCitizenId(string citizenId)
        {
            if (citizenId == null || citizenId.Length != 13 || !ThaiIdRegEx.IsMatch(citizenId))
            {
                return false;
            }

            var weightedSum = 0;
            for (int i = 0; i < 12; i++)
            {
                weightedSum += ((int)char.GetNumericValue(citizenId, i) * (13 - i));
            }

            // The outer % 10 maps a remainder of 0 (giving 11) to 1 and a remainder of 1 (giving
            // 10) to 0, so the result is always a single digit.
            var checkSumDigit = (11 - weightedSum % 11) % 10;
            return checkSumDigit == char.GetNumericValue(citizenId, 12);
        }

        private async Task<HNSearchResult[]> searchCandidateByCitizenId(string citizenId)
        {
            // The interpolated value becomes a SQL parameter; callers pass it already wrapped in %
            // wildcards, so LIKE finds the ID anywhere within REF.
            return await _hospitalDbContext.PATIENT_REF
              .FromSqlInterpolated($@"SELECT HN FROM dbo.PATIENT_REF where REFTYPE = '01' and ref like {citizenId}")
              .AsNoTracking()
              .ToArrayAsync();
        }

        [HttpGet("checkup/searchByCitizenID/{searchText}")]
        public async Task<IActionResult> CheckUpSearchCandidateByCitizenId(string searchText)
        {
            // Validation runs on the raw route value before unescaping, so only thirteen plain
            // digits reach the query.
            if (!CheckCitizenId(searchText))
            {
                return BadRequest("Thai Citizen Id is in incorrected format.");
            }
            searchText = Uri.UnescapeDataString(searchText).Replace(' ', '%');

            // Several rows can match; only the first HN returned is used for the follow-up search.
            var hnResults = await searchCandidateByCitizenId($"%{searchText}%");
            if (!hnResults.Any())
            {
                // An empty array rather than 404 lets clients treat "no patient" the same as an
                // empty search.
                return Ok(new HNSearchResult[0]);
            }

            return await CheckUpSearchCandidateBySearchText(hnResults[0].HN);
        }

        [HttpGet("checkup/search/{searchText}")]
        public async Task<IActionResult> CheckUpSearchCandidateBySearchText(string searchText)
        {
            // Spaces become % so a query like "Somchai Jaidee" matches the concatenated name
            // "SomchaiJaidee" in the LIKE below.
            searchText = Uri.UnescapeDataString(searchText).Replace(' ', '%');
            Match HN = HNREGEX.Match(searchText);

            // The HN path requires an exact match on PATIENT_INFO.HN and returns no visit data,
            // unlike SearchCandidateBySearchText.
            if (HN.Success)
            {
                var result = await _hospitalDbContext.PATIENT_NAME
                            .AsNoTracking()
                            .Join(_hospitalDbContext.PATIENT_INFO, patient_name => patient_name.HN, patient_info => patient_info.HN, (patient_name, patient_info) => new { patient_name, patient_info })
                            .Where(r => r.patient_info.HN == searchText)
                            .FirstOrDefaultAsync();

                if (result != null)
                {
                    return Ok(new SearchCandidateResultDto[]
                        {
                            new SearchCandidateResultDto()
                            {
                                HN = searchText,
                                SEX = result.patient_info.SEX,
                                FIRSTNAME = result.patient_name.FIRSTNAME,
                                LASTNAME = result.patient_name.LASTNAME,
                                BIRTHDATETIME = result.patient_info.BIRTHDATETIME,
                            }
                        });
                }
                else
                {
                    // A missing HN here is reported as a server error, not 404.
                    return StatusCode(500, $"This HN {searchText} is not exited in PATIENT_NAME or PATIENT_INFO");
                }
            }
            else
            {
                // The CTE ranks each HN's VNMST rows by newest VISITDATE and keeps rn = 1, so each
                // patient appears once with the latest visit; patients with no VNMST row are
                // dropped by the inner join. {0} is sent as a parameter.
                var resultView = await _hospitalDbContext.SearchCandidateView
              .FromSqlRaw(@";WITH cte as (
            	        SELECT *, ROW_NUMBER() OVER(PARTITION BY HN ORDER BY VISITDATE DESC) rn
            	        FROM dbo.VNMST
                        )
                        SELECT dbo.PATIENT_NAME.HN, dbo.PATIENT_NAME.FIRSTNAME, dbo.PATIENT_NAME.LASTNAME, SEX, BIRTHDATETIME, VISITDATE, VN FROM dbo.PATIENT_NAME
                        JOIN dbo.PATIENT_INFO ON dbo.PATIENT_NAME.HN = dbo.PATIENT_INFO.HN
                        JOIN cte ON dbo.PATIENT_NAME.HN = cte.HN
                        WHERE rn = 1 AND (dbo.PATIENT_NAME.FIRSTNAME + dbo.PATIENT_NAME.LASTNAME LIKE '%'+{0}+'%');", searchText)
              .AsNoTracking()
              .ToArrayAsync();

                return Ok(resultView);
            }
        }

        [HttpGet("searchByCitizenID/{searchText}")]
        public async Task<IActionResult> SearchCandidateByCitizenId(string searchText)
        {
            if (!CheckCitizenId(searchText))
            {
                return BadRequest("Thai Citizen Id is in incorrected format.");
            }

            // Same flow as CheckUpSearchCandidateByCitizenId but continues into
            // SearchCandidateBySearchText, whose result includes visit date and VN.
            searchText = Uri.UnescapeDataString(searchText).Replace(' ', '%');

            var hnResults = await searchCandidateByCitizenId($"%{searchText}%");
            if (!hnResults.Any())
            {
                return Ok(new HNSearchResult[0]);
            }

            return await SearchCandidateBySearchText(hnResults[0].HN);
        }

        [HttpGet("search/{searchText}")]
        public async Task<IActionResult> SearchCandidateBySearchText(string searchText)
        {
            searchText = Uri.UnescapeDataString(searchText).Replace(' ', '%');
            Match HN = HNREGEX.Match(searchText);

            if (HN.Success)
            {
                // Takes the most recent visit for the exact HN; if none exists, control falls
                // through to the name search below using the same text.
                VNMST_Entity vnmst = await _hospitalDbContext.VNMST
                    .AsNoTracking()
                    .OrderByDescending(p => p.VISITDATE)
                    .FirstOrDefaultAsync(p => p.HN == searchText);

                if (vnmst != null)
                {
                    var result = await _hospitalDbContext.PATIENT_NAME
                        .AsNoTracking()
                        .Join(_hospitalDbContext.PATIENT_INFO, patient_name => patient_name.HN, patient_info => patient_info.HN, (patient_name, patient_info) => new { patient_name, patient_info })
                        .Where(r => r.patient_info.HN == vnmst.HN)
                        .FirstOrDefaultAsync();

                    if (result != null)
                    {
                        return Ok(new SearchCandidateResultDto[]
                        {
                            new SearchCandidateResultDto()
                            {
                                HN = vnmst.HN,
                                VISITDATE = vnmst.VISITDATE,
                                VN = vnmst.VN,
                                SEX = result.patient_info.SEX,
                                FIRSTNAME = result.patient_name.FIRSTNAME,
                                LASTNAME = result.patient_name.LASTNAME,
                                BIRTHDATETIME = result.patient_info.BIRTHDATETIME,
                            }
                        });
                    }
                    else
                    {
                        return StatusCode(500, $"This HN {vnmst.HN} is not exited in PATIENT_NAME or PATIENT_INFO");
                    }
                }
            }

            // Reached both for name input and for HN-like input with no VNMST row, in which case
            // the text is matched against names instead.
            var resultView = await _hospitalDbContext.SearchCandidateView
              .FromSqlRaw(@";WITH cte as (
            	        SELECT *, ROW_NUMBER() OVER(PARTITION BY HN ORDER BY VISITDATE DESC) rn
            	        FROM dbo.VNMST
                        )
                        SELECT dbo.PATIENT_NAME.HN, dbo.PATIENT_NAME.FIRSTNAME, dbo.PATIENT_NAME.LASTNAME, SEX, BIRTHDATETIME, VISITDATE, VN FROM dbo.PATIENT_NAME
                        JOIN dbo.PATIENT_INFO ON dbo.PATIENT_NAME.HN = dbo.PATIENT_INFO.HN
                        JOIN cte ON dbo.PATIENT_NAME.HN = cte.HN
                        WHERE rn = 1 AND (dbo.PATIENT_NAME.FIRSTNAME + dbo.PATIENT_NAME.LASTNAME LIKE '%'+{0}+'%');", searchText)
              .AsNoTracking()
              .ToArrayAsync();

            return Ok(resultView);
        }

        [HttpGet("visit/vn/{vn}/doctorcode/{doctorCode}/add")]
        public async Task<IActionResult> AddVisitorToVisitTable(string vn, string doctorCode)
        {
            // Route values are unescaped so encoded characters such as slashes in VN or doctor
            // codes compare correctly.
            vn = Uri.UnescapeDataString(vn);
            doctorCode = Uri.UnescapeDataString(doctorCode);

            VNMST_Entity vnmst = await _hospitalDbContext.VNMST
                .AsNoTracking()
                .FirstOrDefaultAsync(p => p.VN == vn);

            if (vnmst == null)
            {
                return NotFound("VisitNumber is not existed");
            }

            // Casting to int? lets MaxAsync return null when the visit has no VNPRES rows yet,
            // which becomes 0 so the first suffix is 1.
            var maxSuffix = await _hospitalDbContext.VNPRES.AsNoTracking().Where(e => e.VN == vnmst.VN).Select(e => (int?)e.SUFFIX).MaxAsync() ?? 0;
            // The byte cast wraps a maximum of 255 to 0 when arithmetic is unchecked.
            byte suffix = (byte)((maxSuffix) + 1);

            // VISITDATE is copied from the VNMST row so the new entry carries its visit's date.
            var vnpres_Entity = new VNPRES_Entity()
            {
                VN = vnmst.VN,
                VISITDATE = vnmst.VISITDATE,
                SUFFIX = suffix,
                DOCTOR = doctorCode,
            };

            _hospitalDbContext.VNPRES.Add(vnpres_Entity);
            // No check for an existing row with the same doctor, so repeated calls add further
            // suffixes; HasAlreadyAddedVisitorToTable can be called first.
            await _hospitalDbContext.SaveChangesAsync();

            return Ok();
        }

        [HttpGet("visit/vn/{vn}/doctorcode/{doctorCode}")]
        public async Task<IActionResult> HasAlreadyAddedVisitorToTable(string vn, string doctorCode)
        {
            vn = Uri.UnescapeDataString(vn);
            doctorCode = Uri.UnescapeDataString(doctorCode);

            var visitCount = await _hospitalDbContext.VNPRES.AsNoTracking().CountAsync(e => e.VN == vn && e.DOCTOR == doctorCode);

            // Returns a boolean body rather than 404 so clients can test presence directly.
            return Ok(visitCount > 0);
        }

        [HttpDelete("visit/vn/{vn}/doctorcode/{doctorCode}")]
        public async Task<IActionResult> RemoveVisitorFromVisitTable(string vn, string doctorCode)
        {
            vn = Uri.UnescapeDataString(vn);
            doctorCode = Uri.UnescapeDataString(doctorCode);

            // Only the row with the highest SUFFIX for this VN and doctor is removed per call,
            // undoing the latest add.
            VNPRES_Entity vnpres = await _hospitalDbContext.VNPRES
                .AsNoTracking()
                .OrderByDescending(e => e.SUFFIX)
                .Where(e => e.VN == vn && e.DOCTOR == doctorCode)
                .FirstOrDefaultAsync();

            if (vnpres == null)
            {
                return NotFound("VisitNumber is not existed");
            }

            // The entity was loaded untracked; Remove attaches it and marks it Deleted, so the
            // delete targets its key values.
            _hospitalDbContext.VNPRES.Remove(vnpres);
            await _hospitalDbContext.SaveChangesAsync();

            return Ok();
        }

        [HttpGet("labs/hn/{hospitalNumber}/past/{days}")]
        public async Task<IActionResult> GetAllLabs(string hospitalNumber, int days)
        {
            hospitalNumber = Uri.UnescapeDataString(hospitalNumber);
            // The window is measured from local server time; days = 7 keeps labs requested since
            // this moment seven days ago.
            var compareDate = DateTime.Now.AddDays(-days);

            var labs = await _hospitalDbContext.ResultView
                .AsNoTracking()
                .Where(e => e.HN == hospitalNumber && e.RequestDate >= compareDate)
                .OrderByDescending(e => e.RequestDate)
                .ToListAsync();

            return Ok(labs);
        }

        [HttpGet("xray/hn/{hospitalNumber}")]
        public async Task<IActionResult> GetXray(string hospitalNumber)
        {
            // The HN is passed as a SQL parameter; results pair each request's entry time with its
            // result memo, in no specified order.
            var results = await _hospitalDbContext.XRAYRESULT
                .FromSqlInterpolated($@"select dbo.XRAYREQ.ENTRYDATETIME, dbo.XRAYRESULT.RESULTMEMO from dbo.XRAYREQ  join dbo.XRAYRESULT on dbo.XRAYREQ.REQUESTNO = dbo.XRAYRESULT.REQUESTNO where dbo.XRAYREQ.HN = {hospitalNumber}")
                .AsNoTracking()
                .ToArrayAsync();

            return Ok(results);
        }
    }
}
