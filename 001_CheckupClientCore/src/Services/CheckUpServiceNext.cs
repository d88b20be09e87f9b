/*
 * Reads and writes checkup visits through DTO repositories and returns Visit entities as
 * observables. Most public methods make one call on the visit repository. The two page loaders
 * share LoadCheckUpWithRelatedEntities, which also queries eleven child repositories by the same
 * visit id and attaches their results to the visit. Each repository comes from the constructor or,
 * when that argument is null, from Splat's service locator. Saving maps a Visit to a VisitDto with
 * Mapster before the call, and reads pass each repository result through the UnwrapResult, Adapt
 * and To extensions.
 */
using Checkup.Client.Core.Extensions;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Client.Core.Repositories.Operations.Audiogram;
using Checkup.Core.Dtos;
using Checkup.Core.Dtos.Operations.Vision;
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Lab;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Entities.Operations.Vision;
using Checkup.Core.Models.Queries;
using Mapster;
using Splat;
using System;
using System.Reactive.Linq;

namespace Checkup.Client.Core.Services
{
    /// <summary>
    /// Implements ICheckUpService on top of the repositories held below. It keeps no state other
    /// than those references, so each call builds its own observable pipeline.
    /// </summary>
    public class CheckUpServiceNext : ICheckUpService
    {
        /// <summary>
        /// Visit repository, used by every public method: create, save, delete and both kinds of
        /// load.
        /// </summary>
        private readonly ICheckUpDtoRepository _checkUpDtoRepository;
        /// <summary>
        /// This and the following child repositories are queried by visit id only in
        /// LoadCheckUpWithRelatedEntities. Each result fills one property of the loaded Visit.
        /// </summary>
        private readonly IChildDtoRepository<SelectedTaskDataDto> _selectedTaskRepository;
        private readonly IChildDtoRepository<PersonalInformationDto> _personalInformationRepository;
        private readonly IChildDtoRepository<OccupationalInformationDto> _occupationalInformationRepository;
        private readonly IChildDtoRepository<PhysicalExaminationDto> _physicalExaminationRepository;
        private readonly IAudiogramDtoRepository _audiogramRepository;
        private readonly IChildDtoRepository<SpirometryDataDto> _spirometryRepository;
        private readonly IChildDtoRepository<VisualAcuityDataDto> _visualAcuityRepository;
        private readonly IChildDtoRepository<IshiharaDataDto> _ishiharaRepository;
        private readonly IChildDtoRepository<OccupationalVisionDataDto> _occupationalVisionRepository;
        private readonly IChildDtoRepository<CombinedReportDto> _reportRepository;
        private readonly IChildDtoRepository<LabHolderDto> _labRepository;

        /// <summary>
        /// Every parameter is optional so the service can be created either by a container or with
        /// no arguments. Any argument left null is resolved from Locator.Current, so a test can
        /// inject a few fakes and let the rest resolve normally.
        /// </summary>
        public CheckUpServiceNext(ICheckUpDtoRepository checkUpDtoRepository = null,
            IChildDtoRepository<SelectedTaskDataDto> selectedTaskRepository = null,
            IChildDtoRepository<PersonalInformationDto> personalInformationRepository = null,
            IChildDtoRepository<OccupationalInformationDto> occupationalInformationRepository = null,
            IChildDtoRepository<PhysicalExaminationDto> physicalExaminationRepository = null,
            IAudiogramDtoRepository audiogramRepository = null,
            IChildDtoRepository<SpirometryDataDto> spirometryRepository = null,
            IChildDtoRepository<VisualAcuityDataDto> visualAcuityRepository = null,
            IChildDtoRepository<IshiharaDataDto> ishiharaRepository = null,
            IChildDtoRepository<OccupationalVisionDataDto> occupationalVisionRepository = null,
            IChildDtoRepository<CombinedReportDto> reportRepository = null,
            IChildDtoRepository<LabHolderDto> labRepository = null)
        {
            _checkUpDtoRepository = checkUpDtoRepository ?? Locator.Current.GetService<ICheckUpDtoRepository>();
            _selectedTaskRepository = selectedTaskRepository ?? Locator.Current.GetService<IChildDtoRepository<SelectedTaskDataDto>>();
            _personalInformationRepository = personalInformationRepository ?? Locator.Current.GetService<IChildDtoRepository<PersonalInformationDto>>();
            _occupationalInformationRepository = occupationalInformationRepository ?? Locator.Current.GetService<IChildDtoRepository<OccupationalInformationDto>>();
            _physicalExaminationRepository = physicalExaminationRepository ?? Locator.Current.GetService<IChildDtoRepository<PhysicalExaminationDto>>();
            _audiogramRepository = audiogramRepository ?? Locator.Current.GetService<IAudiogramDtoRepository>();
            _spirometryRepository = spirometryRepository ?? Locator.Current.GetService<IChildDtoRepository<SpirometryDataDto>>();
            _visualAcuityRepository = visualAcuityRepository ?? Locator.Current.GetService<IChildDtoRepository<VisualAcuityDataDto>>();
            _ishiharaRepository = ishiharaRepository ?? Locator.Current.GetService<IChildDtoRepository<IshiharaDataDto>>();
            _occupationalVisionRepository = occupationalVisionRepository ?? Locator.Current.GetService<IChildDtoRepository<OccupationalVisionDataDto>>();
            _reportRepository = reportRepository ?? Locator.Current.GetService<IChildDtoRepository<CombinedReportDto>>();
            _labRepository = labRepository ?? Locator.Current.GetService<IChildDtoRepository<LabHolderDto>>();
        }

        /// <summary>
        /// Builds a new preplacement visit for the candidate, dated with local DateTime.Now, and
        /// stores it through AddOrUpdateAsync. The returned Visit is built from what the repository
        /// sends back, so values it assigns, such as the id, are included. A null candidate throws
        /// before any repository call.
        /// </summary>
        public IObservable<Visit> CreateCheckUp(Candidate candidate)
        {
            var dto = new VisitDto()
            {
                VisitDate = DateTime.Now,
                VisitType = VisitType.Preplacement,
                CandidateId = candidate.Id
            };

            return _checkUpDtoRepository.AddOrUpdateAsync(dto)
                    .UnwrapResult()
                    .Adapt<VisitDto>()
                    .To<Visit>();
        }

        /// <summary>
        /// Loads the visit together with all related sections by the id carried in the CheckUpInfo.
        /// </summary>
        public IObservable<Visit> LoadCheckUp(CheckUpInfo checkupInfo)
        {
            return LoadCheckUpWithRelatedEntities(checkupInfo.Id);
        }

        /// <summary>
        /// Same full load as LoadCheckUp, keyed by the given visit's id. The argument itself is not
        /// modified; the returned Visit is a new instance.
        /// </summary>
        public IObservable<Visit> LoadReportPageData(Visit visit)
        {
            return LoadCheckUpWithRelatedEntities(visit.Id);
        }

        /// <summary>
        /// Loads only the visit record, without the related sections, so its child properties are
        /// not filled by this method.
        /// </summary>
        public IObservable<Visit> Load(int id)
        {
            return _checkUpDtoRepository.GetByIdAsync(id)
                .UnwrapResult()
                .Adapt<VisitDto>()
                .To<Visit>();
        }

        /// <summary>
        /// Returns the repository's Response unchanged, with no unwrapping or mapping.
        /// </summary>
        public IObservable<Response> DeleteCheckUp(int id)
        {
            return _checkUpDtoRepository.DeleteAsync(id);
        }

        /// <summary>
        /// Unlike Save, this keeps the repository's Response so the caller can inspect the outcome.
        /// Item2 is mapped to a Visit with Mapster, alongside Item1, instead of going through
        /// UnwrapResult.
        /// </summary>
        public IObservable<(Response response, Visit entity)> TrySave(Visit entity)
        {
            return _checkUpDtoRepository.AddOrUpdateAsync(entity.Adapt<VisitDto>())
                .Select(r => (r.Item1, r.Item2.Adapt<Visit>()));
        }

        /// <summary>
        /// Maps the entity to a VisitDto, stores it, and returns the stored result as a new Visit
        /// built by the same unwrap and map chain that Load uses.
        /// </summary>
        public IObservable<Visit> Save(Visit entity)
        { 
            return _checkUpDtoRepository.AddOrUpdateAsync(entity.Adapt<VisitDto>())
                .UnwrapResult()
                .Adapt<VisitDto>()
                .To<Visit>();
        }

        /// <summary>
        /// Starts the visit query and the eleven child queries for the same id, then combines them
        /// with Rx Zip. Zip pairs the first element of every source, so a Visit is emitted only
        /// after every query has produced a value. If any source completes without a value, nothing
        /// is emitted.
        /// </summary>
        private IObservable<Visit> LoadCheckUpWithRelatedEntities(int id)
        {
            // The outer Zip combines three streams: the visit, the report, and an inner Zip that
            // packs the ten remaining sections into one tuple. The result is a nested tuple of
            // (visit, report, ten-section tuple) that the Select below takes apart.
            return _checkUpDtoRepository.GetByIdAsync(id)
                        .UnwrapResult()
                        .Adapt<VisitDto>()
                        .To<Visit>()
                        .Zip(_reportRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<CombinedReportDto>()
                                .To<ReportData>(),
                            _selectedTaskRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<SelectedTaskDataDto>()
                                .To<SelectedTaskData>()
                            .Zip(_personalInformationRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<PersonalInformationDto>()
                                .To<PersonalInformation>(),
                            _occupationalInformationRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<OccupationalInformationDto>()
                                .To<OccupationalInformation>(),
                            _physicalExaminationRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<PhysicalExaminationDto>()
                                .To<PhysicalExamination>(),
                            _audiogramRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<AudiogramDataDto>()
                                .To<AudiogramData>(),
                            _spirometryRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<SpirometryDataDto>()
                                .To<SpirometryData>(),
                            _visualAcuityRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<VisualAcuityDataDto>()
                                .To<VisualAcuityData>(),
                            _ishiharaRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<IshiharaDataDto>()
                                .To<IshiharaData>(),
                            _occupationalVisionRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<OccupationalVisionDataDto>()
                                .To<OccupationalVisionData>(),
                            _labRepository.GetByCheckUpIdAsync(id)
                                .UnwrapResult()
                                .Adapt<LabHolderDto>()
                                .To<LabHolder>(),
                            (st, pi, oc, pe, au, sp, vi, ish, ocv, lab) => (st, pi, oc, pe, au, sp, vi, ish, ocv, lab)),
                            (ch, re, b) => (ch, re, b))
                        .Select(r =>
                        {
                            // Deconstructs the nested tuple. The names match the order of the
                            // inner Zip's selector, so reordering the sources there means
                            // reordering here as well.
                            var (ch, re, (st, pi, oc, pe, au, sp, vi, ish, ocv, lab)) = r;
                            // Attaches each section to the Visit emitted by the visit query and
                            // returns that same instance, so the caller gets a single object
                            // carrying all sections.
                            ch.SelectedTasks = st;
                            ch.PersonalInformation = pi;
                            ch.OccupationalInformation = oc;
                            ch.PhysicalExamination = pe;
                            ch.Audiometry = au;
                            ch.Spirometry = sp;
                            ch.VisionTest = vi;
                            ch.ColorBlindnessTest = ish;
                            ch.OccupationalVisionTest = ocv;
                            ch.Labs = lab;
                            // The report comes from the outer Zip's second source rather than from
                            // the inner tuple, which is why it is assigned separately.
                            ch.Report = re;
                            return ch;
                        });
        }
    }
}
