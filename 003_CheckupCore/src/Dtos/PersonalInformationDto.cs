/*
 * Holds a visit's lifestyle and history answers, keyed by an int Id and linked through VisitId.
 * The three enums fall back to their first member when not set: Never, Never and NormalEyeSight.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations.Informations;

namespace Checkup.Core.Dtos
{
    public class PersonalInformationDto : IEntity<int>, IVisitChildEntity, IPersonalInformation
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        public Drinking Drinking { get; set; }
        /// <summary>
        /// DrinkingAmount is free text while SmokingAmount is a double, so the two amounts are held
        /// in different forms.
        /// </summary>
        public string DrinkingAmount { get; set; }
        public Smoking Smoking { get; set; }
        public double SmokingAmount { get; set; }
        public int EarResting { get; set; }
        public VisionCorrection VisionCorrectionUsage { get; set; }
        public string PastHistory { get; set; }
        public string Medications { get; set; }
        public string Diseases { get; set; }
        public string Allergies { get; set; }
    }
}
