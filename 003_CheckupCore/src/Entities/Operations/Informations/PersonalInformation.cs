using Checkup.Core.Entities.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Informations;

[Table("PersonalInformation")]
public class PersonalInformation : BasePersonalInformation, IVisitChildEntity
{
    [DataMember] public int VisitId { get; set; }

    [DataMember] public virtual Visit Visit { get; set; }
}
