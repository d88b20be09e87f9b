/*
 * Holds one participant's personal and family history answers as plain strings, mapped to Thai
 * column headers and short WordField names. Because they are strings, none of them carry
 * interpretation flags.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    /// <summary>
    /// By-name access comes from IndexableModel, so renaming a property also changes the key that
    /// callers must pass to the indexer.
    /// </summary>
    public class HistoryData : IndexableModel<HistoryData>
    {
        [ColumnName("บิดา")]
        [WordField("HDad")]
        [DataMember]
        public string DadHistory { get; set; }

        [ColumnName("มารดา")]
        [WordField("HMom")]
        [DataMember]
        public string MomHistory { get; set; }

        [ColumnName("โรคประจำตัว")]
        [WordField("HUD")]
        [DataMember]
        public string UnderlyingDisease { get; set; }

        [ColumnName("การสูบบุหรี่")]
        [WordField("HSmoking")]
        [DataMember]
        public string Smoking { get; set; }

        [ColumnName("การดื่มแอลกอฮอล์")]
        [WordField("HAlcohol")]
        [DataMember]
        public string Alcohol { get; set; }

        [ColumnName("แพ้ยา")]
        [WordField("HAl")]
        [DataMember]
        public string Allergy { get; set; }

        [ColumnName("ผ่าตัด")]
        [WordField("HSx")]
        [DataMember]
        public string Surgery { get; set; }
    }
}
