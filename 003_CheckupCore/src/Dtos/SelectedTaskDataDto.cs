/*
 * Holds five per-visit flags naming which tests were chosen, keyed by an int Id and linked through
 * VisitId.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class SelectedTaskDataDto : IEntity<int>, IVisitChildEntity, ISelectedTaskData
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        /// <summary>
        /// All flags start false, so a new instance selects no test.
        /// </summary>
        public bool IsSpirometryTested { get; set; }
        public bool IsAudiometryTested { get; set; }
        public bool IsVisualAcuityTested { get; set; }
        public bool IsColorBlindnessTested { get; set; }
        public bool IsOccupationalVisionTested { get; set; }
    }
}
