/*
 * Wraps the server's hospital endpoints behind NetworkClient: patient search by text or citizen
 * ID, visit-table add, check and remove, and lab retrieval. GenerateTuple turns search replies
 * into a Candidate for this app, paired with a VNMST_Entity that holds the hospital visit keys HN,
 * VN and visit date. Several calls drop non-OK replies with Where, so the observable then yields
 * no value.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Splat;
using Checkup.Client.Core.Http;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities;
using Checkup.Core.Dtos.Hospitals;

namespace Checkup.Client.Core.Services
{
    public class HospitalInformationService
    {
        /* For split name and title */
        private static readonly Regex NameRegex = new("(?<name>\\S*)\\\\(?<title>\\S*)", RegexOptions.Compiled);

        private readonly NetworkClient _http;

        private const string ApiPath = "hospital";

        public HospitalInformationService(NetworkClient http)
        {
            // Falls back to the Splat locator when no client is passed.
            _http = http ?? Locator.Current.GetService<NetworkClient>();
        }

        public IObservable<IEnumerable<(Candidate Candidate, VNMST_Entity vnmst)>> SearchCandidate(string hnNameSurname)
        {
            // Escaped so characters such as spaces or slashes stay inside one path segment; a
            // space becomes %20.
            hnNameSurname = Uri.EscapeDataString(hnNameSurname);
            var requstUrl = $"{ApiPath}/search/{hnNameSurname}";

            // Non-OK replies are filtered out, so a failed search emits no value.
            return _http.GetJsonAsync<SearchCandidateResultDto[]>(requstUrl)
                .Where(r => r.Response == Response.OK)
                .Select(r => GenerateTuple(r.Result));
        }

        public IObservable<IEnumerable<(Candidate Candidate, VNMST_Entity vnmst)>> SearchCandidateByCitizenId(string citizenId)
        {
            citizenId = Uri.EscapeDataString(citizenId);
            var requstUrl = $"{ApiPath}/searchByCitizenID/{citizenId}";

            // A citizen ID the server refuses (wrong length or check digit) finds no one.
            return _http.GetJsonAsync<SearchCandidateResultDto[]>(requstUrl)
                .Select(r => GenerateTuple(r.Result ?? new SearchCandidateResultDto[0]));
        }


        private IEnumerable<(Candidate candidate, VNMST_Entity vnmst)> GenerateTuple(SearchCandidateResultDto[] resultDto)
        {
            // Select is deferred, so each enumeration of the result runs this mapping again and
            // builds new Candidate objects.
            return resultDto.Select(r =>
            {
                // The first character of FIRSTNAME, and of LASTNAME below, is dropped before use.
                string nameResult = r.FIRSTNAME.Substring(1);

                // NameRegex reads name\title; for example abc\def gives name abc and title def,
                // joined as "def abc".
                Match m = NameRegex.Match(nameResult);

                if (m.Success)
                {
                    // If the title is incomplete such as "น." or "นาย" 
                    // it won't match the expected regex.
                    nameResult = m.Groups["title"].Value + " " + m.Groups["name"].Value;
                }

                // Any SEX value other than Male maps to Female.
                Candidate candidate = new()
                {
                    Name = nameResult,
                    Surname = r.LASTNAME.Substring(1),
                    HospitalNumber = r.HN,
                    BirthDate = r.BIRTHDATETIME,
                    Gender = r.SEX == PATIENT_INFO_GENDER.Male ? Gender.Male : Gender.Female
                };

                VNMST_Entity vnmst = new()
                {
                    HN = r.HN,
                    VISITDATE = r.VISITDATE,
                    VN = r.VN
                };

                return (candidate, vnmst);
            });
        }

        public IObservable<bool> AddVisitorToVisitTable(VNMST_Entity entity, string doctorCode)
        {
            var vn = Uri.EscapeDataString(entity.VN);
            // True only when the server answers OK; any other response gives false.
            return _http.GetAsync($"{ApiPath}/visit/vn/{vn}/doctorcode/{doctorCode}/add")
                .Select(r => r.Response == Response.OK);
        }

        public IObservable<bool> HasAlreadyAddedVisitorToTable(VNMST_Entity entity, string doctorCode)
        {
            var vn = Uri.EscapeDataString(entity.VN);
            // The body must parse with bool.Parse, i.e. True or False in any letter case; a non-OK
            // reply emits nothing.
            return _http.GetAsync($"{ApiPath}/visit/vn/{vn}/doctorcode/{doctorCode}")
                .Where(r => r.Response == Response.OK)
                .Select(r => bool.Parse(r.Result));
        }

        public IObservable<bool> RemoveVisitorFromVisitTable(VNMST_Entity entity, string doctorCode)
        {
            var vn = Uri.EscapeDataString(entity.VN);
            // DeleteAsync yields only a Response, which is compared directly with OK.
            return _http.DeleteAsync($"{ApiPath}/visit/vn/{vn}/doctorcode/{doctorCode}")
                .Select(r => r == Response.OK);
        }

        /// <summary>
        /// Non-OK replies emit nothing; the HN is escaped into its own path segment.
        /// </summary>
        public IObservable<List<LabEntity>> GetAllLabs(VNMST_Entity entity, int days = 60)
        {
            /* hn => (VNMST_Entity.HN) */
            /* past => The Number of days to extract laboratory result. (default 60 days)*/
            return _http.GetJsonAsync<List<LabEntity>>($"{ApiPath}/labs/hn/{Uri.EscapeDataString(entity.HN)}/past/{days}")
                .Where(r => r.Response == Response.OK)
                .Select(r => r.Result);
        }
    }
}
