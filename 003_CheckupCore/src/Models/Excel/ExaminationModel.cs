/*
 * Holds one participant's physical examination findings, each mapped to a Thai column header
 * through ColumnName. Values that take flags are DoubleData, the two body measures are nullable
 * doubles, and the screening findings are plain text.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class ExaminationModel : IndexableModel<ExaminationModel>
    {
        [ColumnName("น้ำหนัก")]
        [WordField("Weight")]
        [DataMember]
        public DoubleData Weight { get; set; }

        /// <summary>
        /// Height and WaistCircumference are nullable doubles, not DoubleData, so they carry no
        /// IsInterpreted or IsNormal flags and can be null when the value is absent.
        /// </summary>
        [ColumnName("ส่วนสูง")]
        [WordField("Height")]
        [DataMember]
        public double? Height { get; set; }

        [ColumnName("รอบเอว")]
        [DataMember]
        public double? WaistCircumference { get; set; }

        [ColumnName("ความดันโลหิต (ตัวบน)")]
        [WordField("SBP")]
        [DataMember]
        public DoubleData SBP { get; set; }

        [ColumnName("ความดันโลหิต (ตัวล่าง)")]
        [WordField("DBP")]
        [DataMember]
        public DoubleData DBP { get; set; }

        [ColumnName("BMI")]
        [WordField("BMI")]
        [DataMember]
        public DoubleData BMI { get; set; }

        [ColumnName("ชีพจร")]
        [WordField("Pulse")]
        [DataMember]
        public DoubleData Pulse { get; set; }

        /// <summary>
        /// The last four findings are stored as free text and have no WordField, unlike the numeric
        /// measures above them.
        /// </summary>
        [ColumnName("ตรวจสมรรถภาพการได้ยิน")]
        [DataMember]
        public string Audiometry { get; set; }

        [ColumnName("ตรวจสายตา")]
        [DataMember]
        public string Visual { get; set; }

        [ColumnName("ตรวจคัดกรองสมรรถภาพปอด")]
        [DataMember]
        public string Spirometry { get; set; }

        [ColumnName("ตรวจอื่น ๆ")]
        [DataMember]
        public string Other { get; set; }
    }
}
