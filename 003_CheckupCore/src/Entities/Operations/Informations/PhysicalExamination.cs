/*
 * Physical examination tied to one Visit through VisitId and its navigation property, stored in
 * the PhysicalExamination table.
 */
using Checkup.Core.Entities.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

[Table("PhysicalExamination")]
public class PhysicalExamination : BasePhysicalExamination, IVisitChildEntity
{
    [DataMember] public int VisitId { get; set; }

    [DataMember] public virtual Visit Visit { get; set; }
}
