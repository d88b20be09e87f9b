/*
 * Declares one lab view stored as JSON in a byte array.
 */
namespace Checkup.Core.Entities.Interfaces
{
    public interface ILabHolder
    {
        byte[] LabViewJson { get; set; }
    }
}
