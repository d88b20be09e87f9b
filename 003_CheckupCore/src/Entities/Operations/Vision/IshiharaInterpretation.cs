/*
 * Lists the possible readings of an Ishihara color plate test, stored in one byte. They run from
 * normal through red-green subtypes to indefinite, deception and discrepancy outcomes.
 */
namespace Checkup.Core.Entities.Operations.Vision
{
    public enum IshiharaInterpretation : byte
    {
        /// <summary>
        /// Normal is explicitly zero, so a default or unset value reads as Normal.
        /// </summary>
        Normal = 0,

        ColorBlindness_Unspecified,

        RedGreenDeficiencies_Unspecified,

        RedGreenDeficiencies_MildProtanomaly,

        RedGreenDeficiencies_Protanomaly,

        RedGreenDeficiencies_MildDeuteranomaly,

        RedGreenDeficiencies_Deuteranomaly,

        TotalColorBlindness,

        Indefinite,

        Deception,

        Discrepency
    }
}
