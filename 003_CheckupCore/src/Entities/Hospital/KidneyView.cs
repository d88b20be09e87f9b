/*
 * Holds kidney results as strings with Fody-woven change notification; each Lab attribute here
 * passes an array of two identifiers, so one property is tagged with both.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.Kidney, DisplayName = "Kidney")]
    public class KidneyView : ReactiveObject
    {
        [Checkup.Core.Entities.Lab(new string[] { "17842", "17843" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string eGFR { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C002", "CH003" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string BUN { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C003", "CH004" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string Creatinine { get; set; }

        /// <summary>
        /// The only property in this view with Standalone set to true; the other three leave it
        /// unset.
        /// </summary>
        [Checkup.Core.Entities.Lab(new string[] { "C009", "CH014" }, Standalone = true)]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UricAcid { get; set; }
    }
}
