/*
 * Declares lifestyle and history answers. Drinking and smoking each pair an enum with an amount,
 * but DrinkingAmount is a string while SmokingAmount is a double.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Informations;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IPersonalInformation
    {
        Drinking Drinking { get; set; }
        string DrinkingAmount { get; set; }
        Smoking Smoking { get; set; }
        double SmokingAmount { get; set; }
        /// <summary>
        /// EarResting is an int, so it holds whole numbers only.
        /// </summary>
        int EarResting { get; set; }

        VisionCorrection VisionCorrectionUsage { get; set; }
        string PastHistory { get; set; }
        string Medications { get; set; }
        string Diseases { get; set; }
        string Allergies { get; set; }
    }
}
