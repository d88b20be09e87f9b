/*
 * Holds one free-text result column. Its IndexableModel base makes the column reachable by name.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class PapModel : IndexableModel<PapModel>
    {
        [ColumnName("ตรวจมะเร็งปากมดลูก")]
        [DataMember]
        public string Result { get; set; }
    }
}
