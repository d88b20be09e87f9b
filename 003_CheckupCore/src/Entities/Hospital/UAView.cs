/*
 * Holds urine analysis results as strings under the UrineAnalysis group. Every property except the
 * last is tagged by Lab with one identifier and a DisplayName. Each setter is woven by Fody to
 * raise PropertyChanged when the value changes, so a bound view refreshes.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.UrineAnalysis, DisplayName = "Urine Analysis")]
    public class UAView : ReactiveObject
    {
        /// <summary>
        /// DisplayName gives each property a label without the UA_ prefix that its name carries.
        /// </summary>
        [Checkup.Core.Entities.Lab("U008J", DisplayName = "General Apperance")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_GeneralApperance { get; set; }

        [Checkup.Core.Entities.Lab("U008I", DisplayName = "Color")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Color { get; set; }

        [Checkup.Core.Entities.Lab("U008F", DisplayName = "Specific Gravity")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_SpecificGravity { get; set; }

        [Checkup.Core.Entities.Lab("U008E", DisplayName = "pH")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_pH { get; set; }

        [Checkup.Core.Entities.Lab("U008L", DisplayName = "RBC")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_RBC { get; set; }

        [Checkup.Core.Entities.Lab("U008K", DisplayName = "WBC")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_WBC { get; set; }

        [Checkup.Core.Entities.Lab("U008M", DisplayName = "Epithelial Cell")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_EpithelialCell { get; set; }

        [Checkup.Core.Entities.Lab("U008O", DisplayName = "Bacteria")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Bacteria { get; set; }

        /// <summary>
        /// Identifiers are set one per property rather than by position, so reordering the
        /// properties does not change which identifier a value is tagged with.
        /// </summary>
        [Checkup.Core.Entities.Lab("U008B", DisplayName = "Glucose")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Glucose { get; set; }

        [Checkup.Core.Entities.Lab("U008A", DisplayName = "Albumin")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Albumin { get; set; }

        [Checkup.Core.Entities.Lab("U008W", DisplayName = "Crystal")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Crystal { get; set; }

        /// <summary>
        /// Has no Lab attribute, so it carries neither an identifier nor a DisplayName.
        /// </summary>
        [ReactiveUI.Fody.Helpers.Reactive]
        public string UA_Other { get; set; }
    }
}
