/*
 * Stores one visit's plate results, twenty-four plate properties of two kinds plus a conclusion
 * and a suggestion, keyed by an int Id and linked through VisitId. Every member is a plain
 * auto-property that satisfies IIshiharaData, so the DTO can be handled through that interface.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations.Vision;

namespace Checkup.Core.Dtos.Operations.Vision
{
    public class IshiharaDataDto : IEntity<int>, IVisitChildEntity, IIshiharaData
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }

        /// <summary>
        /// Plate1 to Plate17 accept any string, including null, which is also their default;
        /// nothing here checks what they contain.
        /// </summary>
        public string Plate1 { get; set; }
        public string Plate2 { get; set; }
        public string Plate3 { get; set; }
        public string Plate4 { get; set; }
        public string Plate5 { get; set; }
        public string Plate6 { get; set; }
        public string Plate7 { get; set; }
        public string Plate8 { get; set; }
        public string Plate9 { get; set; }
        public string Plate10 { get; set; }
        public string Plate11 { get; set; }
        public string Plate12 { get; set; }
        public string Plate13 { get; set; }
        public string Plate14 { get; set; }
        public string Plate15 { get; set; }
        public string Plate16 { get; set; }
        public string Plate17 { get; set; }

        /// <summary>
        /// Plate18 to Plate24 use the IshiharaInterpretation enum instead, so they default to that
        /// enum's zero value rather than to null.
        /// </summary>
        public IshiharaInterpretation Plate18 { get; set; }
        public IshiharaInterpretation Plate19 { get; set; }
        public IshiharaInterpretation Plate20 { get; set; }
        public IshiharaInterpretation Plate21 { get; set; }
        public IshiharaInterpretation Plate22 { get; set; }
        public IshiharaInterpretation Plate23 { get; set; }
        public IshiharaInterpretation Plate24 { get; set; }

        public string Conclusion { get; set; }
        public string Suggestion { get; set; }
    }
}
