/*
 * Declares six double measurements, eleven abnormality strings and two reading strings, with no
 * key; PhysicalExaminationDto adds Id, RowVersion and VisitId.
 */
using Checkup.Core.Entities;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IPhysicalExamination
    {
        double Height { get; set; }
        double Weight { get; set; }
        double SBP { get; set; }
        double DBP { get; set; }
        double PulseRate { get; set; }
        double RespirationRate { get; set; }

        /// <summary>
        /// Each listed area has its own string, so an implementer records one free-text entry per
        /// area, plus Other_Abnormality.
        /// </summary>
        string EyeEarNose_Abnormality { get; set; }
        string MouthThroat_Abnormality { get; set; }
        string Lymphnodes_Abnormality { get; set; }
        string Heart_Abnormality { get; set; }
        string Lung_Abnormality { get; set; }
        string Abdomen_Abnormality { get; set; }
        string BoneMuscle_Abnormality { get; set; }
        string Extremities_Abnormality { get; set; }
        string Neuro_Abnormality { get; set; }
        string Skin_Abnormality { get; set; }
        string Other_Abnormality { get; set; }

        string ChestRadiograph_Reading { get; set; }
        string EKG_Reading { get; set; }
    }
}
