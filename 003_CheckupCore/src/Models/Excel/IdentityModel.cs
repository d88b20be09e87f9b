/*
 * Holds one participant's identity and employment details, mapped to Thai column headers. Gender
 * is derived from the stored text and is not stored itself.
 */
using System.Runtime.Serialization;
using Checkup.Core.Interpretator;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class IdentityModel : IndexableModel<IdentityModel>
    {
        [ColumnName("ลำดับ")]
        [DataMember]
        public int Id { get; set; }

        [ColumnName("กลุ่มงาน/ฝ่าย")]
        [DataMember]
        public string Department { get; set; }

        [ColumnName("หน่วยเบิก")]
        [DataMember]
        public string Provider { get; set; }

        [ColumnName("เพศ")]
        [DataMember]
        public string ExcelGender { get; set; }

        /// <summary>
        /// Only the exact ExcelGender text "ชาย" maps to Male; any other value, including null or
        /// empty, becomes Female. Having no DataMember, Gender is left out of Properties.
        /// </summary>
        public CheckupGender Gender => ExcelGender == "ชาย" ? CheckupGender.Male : CheckupGender.Female;
        
        [ColumnName("ชื่อ-สกุล")]
        [WordField("Name")]
        [DataMember]
        public string Name { get; set; }

        [ColumnName("ตำแหน่ง")]
        [DataMember]
        public string Position { get; set; }

        [ColumnName("อายุ")]
        [WordField("Age")]
        [DataMember]
        public double Age { get; set; }

        [ColumnName("รหัสพนักงาน")]
        [WordField("EId")]
        [DataMember]
        public string EmployeeId { get; set; }

        /// <summary>
        /// Because HospitalNumber is an int, any leading zeros in an HN are lost, and an HN
        /// containing non-digit text cannot be stored.
        /// </summary>
        [ColumnName("HN")]
        [WordField("HN")]
        [DataMember]
        public int HospitalNumber { get; set; }
    }
}
