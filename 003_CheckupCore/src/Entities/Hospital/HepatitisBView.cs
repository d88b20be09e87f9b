/*
 * Holds hepatitis B results as strings; the Fody Reactive attribute weaves each setter to raise
 * property change notification, so bound views update.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.HepatisB, DisplayName = "Hepatis B")]
    public class HepatitisBView : ReactiveObject
    {
        [Checkup.Core.Entities.Lab("I013")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string HbsAg { get; set; }

        [Checkup.Core.Entities.Lab("I012")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string AntiHbs { get; set; }

        /// <summary>
        /// Has no Lab attribute, so unlike the two properties above it carries no identifier.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public string AntiHbsTiter { get; set; }
    }
}
