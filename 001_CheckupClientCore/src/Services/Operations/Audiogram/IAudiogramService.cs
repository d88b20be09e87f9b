/*
 * Audiogram service over AudiogramData that adds a per-Candidate AudiometryInfo lookup and
 * re-declares three inherited members with new, hiding the base versions.
 */
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Models.Queries;
using System.Collections.Generic;

namespace Checkup.Client.Core.Services.Operations.Audiogram
{    

    public interface IAudiogramService : ICheckUpEntityService<AudiogramData>
    {
        System.IObservable<IEnumerable<AudiometryInfo>> LoadPreviousAudiometry(Candidate candidate);
        /// <summary>
        /// This has the same signature as the inherited TrySave, so one public implementing method
        /// satisfies both.
        /// </summary>
        new System.IObservable<(Response response, AudiogramData entity)> TrySave(AudiogramData entity);
        new System.IObservable<AudiogramData> Save(AudiogramData entity);
        new System.IObservable<AudiogramData> LoadByCheckUp(Visit visit);
    }
}
