/*
 * Check-up service contract working on Visit entities. A check-up is created from a Candidate,
 * loaded from a CheckUpInfo, an int id or an existing Visit, and deleted by int id. Save emits
 * only the Visit, while TrySave also exposes the Response.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Models.Queries;
using Splat;
using System;

namespace Checkup.Client.Core.Services
{
    public interface ICheckUpService
    {
        IObservable<Visit> CreateCheckUp(Candidate candidate);
        IObservable<Visit> LoadCheckUp(CheckUpInfo checkUpInfo);
        IObservable<Visit> LoadReportPageData(Visit visit);
        IObservable<Visit> Save(Visit checkup);
        IObservable<(Response response, Visit entity)> TrySave(Visit entity);
        IObservable<Visit> Load(int id);
        IObservable<Response> DeleteCheckUp(int id);
    }
}
