#nullable disable
using Checkup.Core.Entities.Abstracts;
using Checkup.Core.Entities.Hospital;
using Checkup.Core.Entities.Interfaces;
using ReactiveUI.Fody.Helpers;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Checkup.Core.Entities.Operations.Lab
{
    /// <summary>
    /// The labs chosen for a visit, stored as the JSON of their groups.
    /// </summary>
    public class LabHolder : IntVisitChildReactiveEntity, ILabHolder
    {
        [DataMember, Reactive] public byte[] LabViewJson { get; set; }

        /// <summary>
        /// The groups read from LabViewJson by the client; not stored.
        /// </summary>
        [NotMapped]
        public ICollection<LabGroupItem> SelectedLab { get; set; }
    }
}
