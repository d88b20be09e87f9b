/*
 * Builds the client's dependency graph in the Splat service locator and sets up Mapster copy rules
 * for the entity types. RegisterCommonDependencies is the only public entry point. It registers
 * one HttpClient wrapped by a NetworkClient, then the DTO repositories that use that client, then
 * the services built on those repositories, then a binding converter, and finally the Mapster
 * configs. Every registration except the converter is a lazy singleton, so each factory, and each
 * GetService call inside it, runs only on the first resolve.
 */
using System;
using System.Net.Http;
using System.Reflection;
using Checkup.Client.Core.Converters;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Repositories;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Client.Core.Repositories.Checkups;
using Checkup.Client.Core.Repositories.Operations.Audiogram;
using Checkup.Client.Core.Repositories.Operations.Informations;
using Checkup.Client.Core.Repositories.Operations.Lab;
using Checkup.Client.Core.Repositories.Operations.Reports;
using Checkup.Client.Core.Repositories.Operations.Spirometry;
using Checkup.Client.Core.Repositories.Operations.Visual;
using Checkup.Client.Core.Services;
using Checkup.Client.Core.Services.Abstracts;
using Checkup.Client.Core.Services.Checkups;
using Checkup.Client.Core.Services.Operations.Audiogram;
using Checkup.Core.Dtos;
using Checkup.Core.Dtos.Checkups;
using Checkup.Core.Dtos.Operations.Vision;
using Checkup.Core.Entities.Checkups;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Lab;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Entities.Operations.Vision;
using ReactiveUI;
using Splat;
using Mapster;

namespace Checkup.Client.Core
{
    /// <summary>
    /// Static holder for startup wiring and the application version; it keeps no state of its own
    /// beyond VersionNumber.
    /// </summary>
    public static class CommonIoc
    {
        /// <summary>
        /// Read once when the type is first used. It requires an entry assembly, because the call
        /// chain dereferences the result of GetEntryAssembly.
        /// </summary>
        public static Version VersionNumber { get; } = Assembly.GetEntryAssembly().GetName().Version;

        /// <summary>
        /// Each entity service is keyed by its entity type but is built from a repository keyed by
        /// the matching DTO type. The entity and DTO pair given to CheckUpEntityServiceBase must
        /// therefore match the pair registered in RegisterOperationsRepositories, or GetService
        /// returns null for the repository.
        /// </summary>
        private static void RegisterOperationServices()
        {
            // operation services
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpService>(() => new CheckUpServiceNext());
            // The repository is looked up inside the lambda, so it only has to be registered
            // before the first request for ICandidateService, not before this line runs.
            Locator.CurrentMutable.RegisterLazySingleton<ICandidateService>(() => new CandidateServiceNext(Locator.Current.GetService<ICandidateDtoRepository>()));

            // Report services
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<SelectedTaskData>>(() =>
                new CheckUpEntityServiceBase<SelectedTaskData, SelectedTaskDataDto>(Locator.Current.GetService<IChildDtoRepository<SelectedTaskDataDto>>()));


            // Informations services
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<PersonalInformation>>(() =>
                 new CheckUpEntityServiceBase<PersonalInformation, PersonalInformationDto>(Locator.Current.GetService<IChildDtoRepository<PersonalInformationDto>>()));
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<OccupationalInformation>>(() =>
                 new CheckUpEntityServiceBase<OccupationalInformation, OccupationalInformationDto>(Locator.Current.GetService<IChildDtoRepository<OccupationalInformationDto>>()));
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<PhysicalExamination>>(() =>
                 new CheckUpEntityServiceBase<PhysicalExamination, PhysicalExaminationDto>(Locator.Current.GetService<IChildDtoRepository<PhysicalExaminationDto>>()));

            // Audiogram Services
            Locator.CurrentMutable.RegisterLazySingleton<IAudiogramService>(() =>
                new AudiogramService(Locator.Current.GetService<IAudiogramDtoRepository>()));

            // Spirometry Services
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<SpirometryData>>(() =>
                new CheckUpEntityServiceBase<SpirometryData, SpirometryDataDto>(Locator.Current.GetService<IChildDtoRepository<SpirometryDataDto>>()));

            // Visual Services
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<VisualAcuityData>>(() =>
                new CheckUpEntityServiceBase<VisualAcuityData, VisualAcuityDataDto>(Locator.Current.GetService<IChildDtoRepository<VisualAcuityDataDto>>()));
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<IshiharaData>>(() =>
                new CheckUpEntityServiceBase<IshiharaData, IshiharaDataDto>(Locator.Current.GetService<IChildDtoRepository<IshiharaDataDto>>()));
            // ReportData pairs with CombinedReportDto, whose name does not follow the entity's
            // name. Its repository is the ReportDtoRepository registered under
            // IChildDtoRepository<CombinedReportDto>.
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<OccupationalVisionData>>(() =>
                new CheckUpEntityServiceBase<OccupationalVisionData, OccupationalVisionDataDto>(Locator.Current.GetService<IChildDtoRepository<OccupationalVisionDataDto>>()));

            // Report Validation services 
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<ReportData>>(() =>
                new CheckUpEntityServiceBase<ReportData, CombinedReportDto>(Locator.Current.GetService<IChildDtoRepository<CombinedReportDto>>()));


            // lab service
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpEntityService<LabHolder>>(() =>
                 new CheckUpEntityServiceBase<LabHolder, LabHolderDto>(Locator.Current.GetService<IChildDtoRepository<LabHolderDto>>()));
        }


        /// <summary>
        /// Registers the session and participant services, which use their own repository
        /// interfaces rather than IChildDtoRepository.
        /// </summary>
        private static void RegisterCheckupServices()
        {
            // Checkup Session Service
            Locator.CurrentMutable.RegisterLazySingleton<ICheckupSessionService>(() =>
                new CheckupSessionService(Locator.Current.GetService<ICheckupSessionDtoRepository>()));
            // Participant is resolved as IEntityService<Participant, Guid>, backed by a Guid-keyed
            // repository through ParentEntityServiceBase.
            Locator.CurrentMutable.RegisterLazySingleton<IEntityService<Participant, Guid>>(() =>
                 new ParentEntityServiceBase<Participant, ParticipantDto>(Locator.Current.GetService<IGuidDtoRepository<ParticipantDto>>()));
        }

        /// <summary>
        /// Call this once at startup, before anything resolves these services. IConfiguration is
        /// not registered here, so the host must register it before NetworkClient or SettingService
        /// is first resolved.
        /// </summary>
        public static void RegisterCommonDependencies()
        {
            // One HttpClient for the whole app, shared through NetworkClient by every repository.
            Locator.CurrentMutable.RegisterLazySingleton(() => new HttpClient());
            Locator.CurrentMutable.RegisterLazySingleton(() => new InstanceService());
            // GetService yields null for an unregistered IConfiguration; that null would be passed
            // straight into NetworkClient.
            Locator.CurrentMutable.RegisterLazySingleton(() => new NetworkClient(Locator.Current.GetService<HttpClient>(), Locator.Current.GetService<Microsoft.Extensions.Configuration.IConfiguration>()));

            // Because all of these are lazy, the call order among these four methods does not
            // decide construction order. Dependencies are resolved when a service is first
            // requested.
            RegisterOperationsRepositories();
            RegisterCheckupRepositories();
            RegisterOperationServices();
            RegisterCheckupServices();

            // hospital information services
            Locator.CurrentMutable.RegisterLazySingleton(() => new HospitalInformationService(Locator.Current.GetService<NetworkClient>()));
            // Reads the same IConfiguration that NetworkClient uses.
            Locator.CurrentMutable.RegisterLazySingleton(() => new SettingService(Locator.Current.GetService<Microsoft.Extensions.Configuration.IConfiguration>()));

            // Registered as an IBindingTypeConverter so that ReactiveUI bindings can consider it
            // when source and target property types differ.
            Locator.CurrentMutable.RegisterConstant(new DateTimeToString(), typeof(IBindingTypeConverter));
            // Mapster configs are global and must be in place before any Adapt call on these
            // types.
            Mapster();
        }

        /// <summary>
        /// Configures same-type mappings, which are used to copy one entity onto another instance
        /// of the same type.
        /// </summary>
        private static void Mapster()
        {
            // PreserveReference makes Mapster track objects it has already mapped. An object met
            // twice in the graph then maps to the same copy, and a cycle does not recurse without
            // end.
            TypeAdapterConfig<LabGroupItem, LabGroupItem>.NewConfig()
             .PreserveReference(true);

            // Visit and VisitId are ignored so a copy keeps the target's own visit link. Adapting
            // a source with VisitId 5 onto a target with VisitId 7 leaves the target at 7.
            TypeAdapterConfig<SelectedTaskData, SelectedTaskData>.NewConfig()
           .Ignore(p => p!.Visit!)
           .Ignore(p => p!.VisitId!);

            // The same Visit and VisitId rule applies to every per-visit entity below through
            // ReportData. A new per-visit entity needs its own entry here to keep its link.
            TypeAdapterConfig<PersonalInformation, PersonalInformation>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<OccupationalInformation, OccupationalInformation>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<PhysicalExamination, PhysicalExamination>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<AudiogramData, AudiogramData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<SpirometryData, SpirometryData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<VisualAcuityData, VisualAcuityData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<OccupationalVisionData, OccupationalVisionData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<IshiharaData, IshiharaData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            TypeAdapterConfig<LabHolder, LabHolder>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            // ReportData follows the same rule, so copying a validated report leaves the target's
            // visit untouched.
            TypeAdapterConfig<ReportData, ReportData>.NewConfig()
                .Ignore(p => p!.Visit!)
                .Ignore(p => p!.VisitId!);

            // checkups
            TypeAdapterConfig<Participant, Participant>.NewConfig()
                .Ignore(p => p!.CheckupSessionParticipants!);

            // CheckupSessionParticipants is skipped on both Participant and CheckupSession.
            // Copying either side therefore leaves the target's link collection as it was.
            TypeAdapterConfig<CheckupSession, CheckupSession>.NewConfig()
                .Ignore(p => p!.CheckupSessionParticipants!);
        }

        /// <summary>
        /// Every repository is built on the single NetworkClient singleton. The interface each is
        /// registered under is the key that the services above resolve.
        /// </summary>
        private static void RegisterOperationsRepositories()
        {
            // Consumed by CandidateServiceNext through ICandidateDtoRepository.
            Locator.CurrentMutable.RegisterLazySingleton<ICandidateDtoRepository>(() => new CandidateGuidDtoRepository(Locator.Current.GetService<NetworkClient>()));
            Locator.CurrentMutable.RegisterLazySingleton<ICheckUpDtoRepository>(() => new CheckUpDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // report
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<SelectedTaskDataDto>>(() => new SelectedTaskDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // informations
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<PersonalInformationDto>>(() => new PersonalInformationDtoRepository(Locator.Current.GetService<NetworkClient>()));
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<OccupationalInformationDto>>(() => new OccupationalInformationDtoRepository(Locator.Current.GetService<NetworkClient>()));
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<PhysicalExaminationDto>>(() => new PhysicalExaminationDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // audiogram
            Locator.CurrentMutable.RegisterLazySingleton<IAudiogramDtoRepository>(() => new AudiogramDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // spirometry
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<SpirometryDataDto>>(() => new SpirometryDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // vision
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<VisualAcuityDataDto>>(() => new VisualAcuityDtoRepository(Locator.Current.GetService<NetworkClient>()));
            // IshiharaDtoRepository and OccupationalVisionDtoRepository are registered separately
            // from visual acuity, matching the three vision services above.
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<IshiharaDataDto>>(() => new IshiharaDtoRepository(Locator.Current.GetService<NetworkClient>()));
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<OccupationalVisionDataDto>>(() => new OccupationalVisionDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // validation
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<CombinedReportDto>>(() => new ReportDtoRepository(Locator.Current.GetService<NetworkClient>()));

            // lab
            Locator.CurrentMutable.RegisterLazySingleton<IChildDtoRepository<LabHolderDto>>(() => new LabHolderDtoRepository(Locator.Current.GetService<NetworkClient>()));
        }

        /// <summary>
        /// Supplies the repositories that RegisterCheckupServices resolves.
        /// </summary>
        private static void RegisterCheckupRepositories()
        {
            // Registered under IGuidDtoRepository<ParticipantDto>, the exact key that
            // ParentEntityServiceBase<Participant, ParticipantDto> resolves.
            Locator.CurrentMutable.RegisterLazySingleton<IGuidDtoRepository<ParticipantDto>>(() => new ParticipantDtoRepository(Locator.Current.GetService<NetworkClient>()));
            // Backs CheckupSessionService through ICheckupSessionDtoRepository.
            Locator.CurrentMutable.RegisterLazySingleton<ICheckupSessionDtoRepository>(() => new CheckupSessionDtoRepository(Locator.Current.GetService<NetworkClient>()));
        }
    }


}
