/*
 * Holds urinalysis results, all as strings, including values that read as numbers such as pH and
 * specific gravity. Each WordField is the column name with a "UA." prefix added.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class UrinalysisModel : IndexableModel<UrinalysisModel>
    {
        [ColumnName("Color")]
        [WordField("UA.Color")]
        [DataMember]
        public string Color { get; set; }

        [ColumnName("Epi.Sq.")]
        [WordField("UA.Epi.Sq.")]
        [DataMember]
        public string SquamousEpithelium { get; set; }

        [ColumnName("glucose")]
        [WordField("UA.glucose")]
        [DataMember]
        public string Glucose { get; set; }

        [ColumnName("pH")]
        [WordField("UA.pH")]
        [DataMember]
        public string PH { get; set; }

        [ColumnName("protein")]
        [WordField("UA.protein")]
        [DataMember]
        public string Protein { get; set; }

        /// <summary>
        /// RBC and WBC share their names with StoolModel properties. They are told apart only by
        /// the section object that holds them and by the "UA." WordField.
        /// </summary>
        [ColumnName("RBC")]
        [WordField("UA.RBC")]
        [DataMember]
        public string RBC { get; set; }

        [ColumnName("Sp.gr.")]
        [WordField("UA.Sp.gr.")]
        [DataMember]
        public string SpecificGravity { get; set; }

        [ColumnName("WBC")]
        [WordField("UA.WBC")]
        [DataMember]
        public string WBC { get; set; }
    }
}
