/*
 * Has the same members as IEntity<Guid>, but it is a separate interface, so neither converts to
 * the other.
 */
using System;

namespace Checkup.Core.Entities.Interfaces
{
    public interface IGuidEntity
    {
        Guid Id { get; set; }
        byte[] RowVersion { get; set; }
    }
}
