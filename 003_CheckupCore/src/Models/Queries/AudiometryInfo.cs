/*
 * Check-up record extended with the audiogram data for that visit.
 */
using Checkup.Core.Entities.Operations.Audiogram;

namespace Checkup.Core.Models.Queries
{
    public class AudiometryInfo : CheckUpInfo
    {
        public AudiogramData Audiometry { get; set; }
    }
}
