/*
 * Holds the participant found by an HN search and two reactive flags. The constructor fills
 * Participant, so it is not null right after creation.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Checkup.Core.Models.Checkups
{
    public class HNSearchingData : ReactiveObject
    {
        [Reactive] public Entities.Checkups.Participant Participant { get; set; }
        [Reactive] public bool IsDataAvailable { get; set; }
        [Reactive] public bool HasMultipleHNs { get; set; }

        public HNSearchingData()
        {
            Participant = new Entities.Checkups.Participant();
        }
    }
}
