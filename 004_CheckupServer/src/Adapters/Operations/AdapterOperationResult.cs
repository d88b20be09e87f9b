/*
 * Outcome codes that the adapter's write methods return instead of throwing.
 */
namespace Checkup.Server.Adapters.Operations
{
    public enum AdapterOperationResult
    {
        Succeed,
        NotFound,
        Conflict,
        Error
    }
}
