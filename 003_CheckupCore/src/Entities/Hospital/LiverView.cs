/*
 * Holds the eight liver function values as strings under the LiverFunctionTest group. Every
 * property is tagged by Lab with a two-identifier array. Each setter is woven by Fody so that
 * assigning a different value raises PropertyChanged.
 */
using Checkup.Core.Entities;
using ReactiveUI;

namespace Checkup.Core.Entities.Hospital
{
    [LabGroup(LabGroup.LiverFunctionTest, DisplayName = "Liver Function Test")]
    public class LiverView : ReactiveObject
    {
        [Checkup.Core.Entities.Lab(new string[] { "C020", "CH037" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string SGOT { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C021", "CH028" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string SGPT { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C018", "CH033" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string ALP { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C016", "CH031" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string Albumin { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C017", "CH032" })]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string Globulin { get; set; }

        /// <summary>
        /// From here on Lab also sets DisplayName, giving the three multi-word properties a spaced
        /// label; the five properties above have none.
        /// </summary>
        [Checkup.Core.Entities.Lab(new string[] { "C015", "CH030" }, DisplayName = "Total Protein")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string TotalProtein { get; set; }

        /// <summary>
        /// Both bilirubin properties use suffixed identifiers in the first slot that differ only by
        /// their final letter, so swapping them would silently exchange the two values.
        /// </summary>
        [Checkup.Core.Entities.Lab(new string[] { "C019A", "CH035" }, DisplayName = "Total Bilirubin")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string TotalBilirubin { get; set; }

        [Checkup.Core.Entities.Lab(new string[] { "C019B", "CH036" }, DisplayName = "Direct Bilirubin")]
        [ReactiveUI.Fody.Helpers.Reactive]
        public string DirectBilirubin { get; set; }
    }
}
