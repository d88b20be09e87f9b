/*
 * Carries one visit's audiogram record as plain settable properties: an int Id and RowVersion, the
 * owning VisitId, fourteen double readings and two free-text fields. Id, VisitId and RowVersion
 * are each declared again by IAudiogramData, so one public property satisfies both that interface
 * and IEntity<int> or IVisitChildEntity.
 */
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities;

namespace Checkup.Core.Dtos
{
    public class AudiogramDataDto : IEntity<int>, IVisitChildEntity, IAudiogramData
    {
        public int Id { get; set; }
        public int VisitId { get; set; }
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Every reading defaults to 0, so a value that was never set cannot be told apart from a
        /// recorded 0.
        /// </summary>
        public double L_500 { get; set; }
        public double L_1000 { get; set; }
        public double L_2000 { get; set; }
        public double L_3000 { get; set; }
        public double L_4000 { get; set; }
        public double L_6000 { get; set; }
        public double L_8000 { get; set; }

        public double R_500 { get; set; }
        public double R_1000 { get; set; }
        public double R_2000 { get; set; }
        public double R_3000 { get; set; }
        public double R_4000 { get; set; }
        public double R_6000 { get; set; }
        public double R_8000 { get; set; }

        public string Conclusion { get; set; }
        public string Suggestion { get; set; }
    }
}
