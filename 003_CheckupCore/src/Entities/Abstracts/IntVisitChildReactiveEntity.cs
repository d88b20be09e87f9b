/*
 * Base for int-keyed entities that belong to a Visit, holding both the VisitId foreign key and the
 * Visit navigation property.
 */
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Abstracts
{
    public abstract class IntVisitChildReactiveEntity : ReactiveEntity<int>,IVisitChildEntity
    {
        [DataMember]
        public int VisitId { get; set; }
        [DataMember]
        public virtual Visit Visit { get; set; }
    }
}
