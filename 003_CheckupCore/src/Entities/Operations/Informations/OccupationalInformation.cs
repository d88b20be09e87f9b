using Checkup.Core.Entities.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

[Table("OccupationalInformation")]
public class OccupationalInformation : BaseOccupationalInformation, IVisitChildEntity
{
    [DataMember] public int VisitId { get; set; }

    [DataMember] public virtual Visit Visit { get; set; }
}
