/*
 * Root base for the reactive entities: a ReactiveObject with a typed Id and a RowVersion, both
 * serialized, where [Timestamp] marks RowVersion as the row-version concurrency token.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using Checkup.Core.Entities.Interfaces;
using Checkup.Core.Entities.Operations;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System.Runtime.Serialization;
namespace Checkup.Core.Entities.Abstracts
{
    public abstract class ReactiveEntity<TKey> : ReactiveObject,IEntity<TKey>
    {
        [DataMember]
        public TKey Id { get; set; }

        [DataMember]
        [Timestamp]
        public byte[] RowVersion { get; set; }
    }
}
