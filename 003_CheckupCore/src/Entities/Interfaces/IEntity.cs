/*
 * Declares a key of type TPrimaryKey plus a RowVersion byte array; the DTOs here use either int or
 * Guid keys.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface IEntity<TPrimaryKey>
    {
        TPrimaryKey Id { get; set; }
        byte[] RowVersion { get; set; }
    }
}
