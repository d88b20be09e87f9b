/*
 * Declares a visit's plate results without Id or VisitId: seventeen string plates, seven
 * IshiharaInterpretation plates, and a conclusion and a suggestion.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Operations.Vision;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IIshiharaData
    {
        string Plate1 { get; set; }
        string Plate2 { get; set; }
        string Plate3 { get; set; }
        string Plate4 { get; set; }
        string Plate5 { get; set; }

        string Plate6 { get; set; }
        string Plate7 { get; set; }
        string Plate8 { get; set; }
        string Plate9 { get; set; }
        string Plate10 { get; set; }

        string Plate11 { get; set; }
        string Plate12 { get; set; }
        string Plate13 { get; set; }
        string Plate14 { get; set; }
        string Plate15 { get; set; }

        string Plate16 { get; set; }
        string Plate17 { get; set; }

        /// <summary>
        /// From Plate18 onward the type switches from free text to the enum, so an implementer must
        /// declare both kinds, as IshiharaDataDto does.
        /// </summary>
        IshiharaInterpretation Plate18 { get; set; }
        IshiharaInterpretation Plate19 { get; set; }
        IshiharaInterpretation Plate20 { get; set; }
        IshiharaInterpretation Plate21 { get; set; }
        IshiharaInterpretation Plate22 { get; set; }
        IshiharaInterpretation Plate23 { get; set; }
        IshiharaInterpretation Plate24 { get; set; }

        string Conclusion { get; set; }
        string Suggestion { get; set; }
    }
}
