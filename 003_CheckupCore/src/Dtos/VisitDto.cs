/*
 * Holds a visit's int key, type, date and a Guid CandidateId. CandidateId is not part of IVisit,
 * so code that uses only that interface cannot reach it.
 */
using System;

using Checkup.Core.Entities;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations;

namespace Checkup.Core.Dtos
{
    public class VisitDto : IEntity<int>, IVisit
    {
        public int Id { get; set; }
        public byte[] RowVersion { get; set; }

        public VisitType VisitType { get; set; }
        public DateTime VisitDate { get; set; }
        public Guid CandidateId { get; set; }
    }
}
