/*
 * Holds the four lipid profile values as strings under the LipidProfile group, with each setter
 * woven by Fody to raise property change notification.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.LipidProfile, DisplayName = "Lipid Profile")]
    public class LipidView : ReactiveObject
    {
        /// <summary>
        /// Each property passes a two-element array to Lab, pairing two identifiers; none sets
        /// Standalone or DisplayName, unlike some other views.
        /// </summary>
        [Checkup.Core.Entities.Lab(new string[] { "C010", "CH015" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string Cholesterol { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C011", "CH016" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string HDL { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C012", "CH017" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string Triglyceride { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C013", "CH018" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string LDL { get; set; }
    }
}
