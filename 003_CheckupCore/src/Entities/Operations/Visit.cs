/*
 * Represents one checkup visit of a Candidate, mapped to the Visits table and linked through
 * CandidateId and the Candidate navigation. Each test area is a separate object. Personal,
 * occupational and physical examination data are marked [Required], while spirometry, vision,
 * color blindness, audiometry, occupational vision, labs and report are optional. [Reactive]
 * properties raise change notifications for bound views.
 */
#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Operations.Audiogram;
using Checkup.Core.Entities.Operations.Informations;
using Checkup.Core.Entities.Operations.Lab;
using Checkup.Core.Entities.Operations.Reports;
using Checkup.Core.Entities.Operations.Spirometry;
using Checkup.Core.Entities.Operations.Vision;

using ReactiveUI;
using ReactiveUI.Fody.Helpers;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations
{
    [Table("Visits")]
    public class Visit : IntReactiveEntity, IVisit
    {
        [Reactive]
        [DataMember]
        public VisitType VisitType { get; set; }

        [Reactive]
        [DataMember]
        public DateTime VisitDate { get; set; }

        [Reactive]
        [DataMember]
        public SelectedTaskData SelectedTasks { get; set; }

        /// <summary>
        /// This foreign key matches Candidate.Id, which is a Guid. It is not [Reactive], so
        /// changing it raises no notification.
        /// </summary>
        public Guid CandidateId { get; set; }

        [Required]
        [Reactive]
        [DataMember]
        public PersonalInformation PersonalInformation { get; set; }

        [Required]
        [Reactive]
        [DataMember]
        public OccupationalInformation OccupationalInformation { get; set; }

        [Required]
        [Reactive]
        [DataMember]
        public PhysicalExamination PhysicalExamination { get; set; }

        [Reactive]
        [DataMember]
        public SpirometryData Spirometry { get; set; }

        [Reactive]
        [DataMember]
        public VisualAcuityData VisionTest { get; set; }

        [Reactive]
        [DataMember]
        public IshiharaData ColorBlindnessTest { get; set; }

        [Reactive]
        [DataMember]
        public AudiogramData Audiometry { get; set; }

        [Reactive]
        [DataMember]
        public OccupationalVisionData OccupationalVisionTest { get; set; }

        [Reactive]
        [DataMember]
        public LabHolder Labs { get; set; }

        [Reactive]
        [DataMember]
        public ReportData Report { get; set; }

        public virtual Candidate Candidate { get; set; }

        /// <summary>
        /// Only VisitDate is initialized here. The [Required] sections start null and must be
        /// assigned before validation passes.
        /// </summary>
        public Visit()
        {
            VisitDate = DateTime.Now;
        }
    }
}
