/*
 * Holds two serology results as strings with Fody-woven change notification; each uses a single
 * Lab identifier, and both set Standalone to true.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.Serology, DisplayName = "Serology")]
    public class SerologyView : ReactiveObject
    {
        [Checkup.Core.Entities.Lab("I010", Standalone = true)]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string VDRL { get; set; }

        [Checkup.Core.Entities.Lab("I017", Standalone = true)]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string AntiHAVIgM { get; set; }
    }
}
