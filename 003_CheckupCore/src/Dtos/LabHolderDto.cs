/*
 * Stores a visit's lab view as JSON in a byte array, keyed by an int Id and linked through
 * VisitId.
 */
using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Dtos
{
    public class LabHolderDto : IEntity<int>, IVisitChildEntity, ILabHolder
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public int VisitId { get; set; }
        public byte[] LabViewJson { get; set; }
    }
}
