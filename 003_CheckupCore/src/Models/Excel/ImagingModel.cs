using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    /// <summary>
    /// Chest X-ray report text plus the impression section extracted from it.
    /// </summary>
    public class ImagingModel : IndexableModel<ImagingModel>
    {
        /// <summary>
        /// Singleline lets ".*" span lines, so the capture runs from "impression:" to the last
        /// non-blank character of the text.
        /// </summary>
        private static Regex _impressionRegex
            = new Regex(@"impression:\s*(?<impression>.*\S)",
                RegexOptions.Compiled
                | RegexOptions.IgnoreCase
                | RegexOptions.Singleline
                | RegexOptions.ExplicitCapture);

        [ColumnName("Chest Xray")]
        [DataMember]
        public string ChestXray { get; set; } = string.Empty;

        /// <summary>
        /// Computed on each read and has no setter; it serves only as a report source.
        /// </summary>
        [WordField("CXR")]
        [DataMember]
        public string ChestXrayImpression => _impressionRegex.Match(ChestXray).Groups["impression"].Value;
    }
}
