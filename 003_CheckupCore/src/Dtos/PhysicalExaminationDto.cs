/*
 * Holds a visit's physical exam: six double measurements, eleven per-area abnormality strings and
 * two reading strings, keyed by an int Id and linked through VisitId.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class PhysicalExaminationDto : IEntity<int>, IVisitChildEntity, IPhysicalExamination
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        /// <summary>
        /// Measurements default to 0 and carry no unit in their type, so a value that was never
        /// entered looks like a recorded 0.
        /// </summary>
        public double Height { get; set; }
        public double Weight { get; set; }
        public double SBP { get; set; }
        public double DBP { get; set; }
        public double PulseRate { get; set; }
        public double RespirationRate { get; set; }
        /// <summary>
        /// Abnormality and reading fields default to null, and this type does not distinguish null
        /// from an empty string.
        /// </summary>
        public string EyeEarNose_Abnormality { get; set; }
        public string MouthThroat_Abnormality { get; set; }
        public string Lymphnodes_Abnormality { get; set; }
        public string Heart_Abnormality { get; set; }
        public string Lung_Abnormality { get; set; }
        public string Abdomen_Abnormality { get; set; }
        public string BoneMuscle_Abnormality { get; set; }
        public string Extremities_Abnormality { get; set; }
        public string Neuro_Abnormality { get; set; }
        public string Skin_Abnormality { get; set; }
        public string Other_Abnormality { get; set; }
        public string ChestRadiograph_Reading { get; set; }
        public string EKG_Reading { get; set; }
    }
}
