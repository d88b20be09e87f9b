/*
 * Holds a visit's four double results, a conclusion, a suggestion and a graph image as bytes,
 * keyed by an int Id and linked through VisitId.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class SpirometryDataDto : IEntity<int>, IVisitChildEntity, ISpirometryData
    {
        public double FVC { get; set; }
        public double FEV1 { get; set; }
        public double FEF25_75 { get; set; }
        public double PEF { get; set; }

        public string Conclusion { get; set; }
        public string Suggestion { get; set; }
        /// <summary>
        /// The image is kept as a raw byte array, and nothing here checks its format.
        /// </summary>
        public byte[] GraphPNGImage { get; set; }

        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
    }
}
