/*
 * Wraps a single HN string and has no key or RowVersion.
 */
namespace Checkup.Core.Dtos.Hospitals
{
    public class HNSearchResult
    {
        public string HN { get; set; }
    }
}
