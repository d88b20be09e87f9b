/*
 * Holds a visit's job details as settable properties. JobDuration is an int, so it holds only
 * whole numbers and defaults to 0, and this type does not fix its unit.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class OccupationalInformationDto : IEntity<int>, IVisitChildEntity, IOccupationalInformation
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        public int JobDuration { get; set; }
        public string Department { get; set; }
        public string Company { get; set; }
        public string JobDescription { get; set; }
    }
}
