/*
 * Holds stool test results in four text columns. None has a WordField, so they are reachable only
 * through the indexer and enumeration.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class StoolModel : IndexableModel<StoolModel>
    {
        [ColumnName("stool occult blood")]
        [DataMember]
        public string OccultBlood { get; set; }

        [ColumnName("Stool Parasite")]
        [DataMember]
        public string Parasite { get; set; }

        [ColumnName("Stool RBC")]
        [DataMember]
        public string RBC { get; set; }

        [ColumnName("Stool WBC")]
        [DataMember]
        public string WBC { get; set; }
    }
}
