/*
 * Plain record for one interpretation entry: tag, topic, result text, suggestion and normal flag.
 * It has no IndexableModel base, so it has no indexer.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class InterpretationModel
    {
        [DataMember]
        public string Tag { get; set; }

        [DataMember]
        public string Topic { get; set; }

        [DataMember]
        public string Result { get; set; }

        [DataMember]
        public string Suggestion { get; set; }

        [DataMember]
        public bool IsNormal { get; set; }
    }
}
