/*
 * Holds one participant's hematology results: ten numeric values as DoubleData and one descriptive
 * finding as StringData. Each property has DataMember, so IndexableModel exposes it by its C#
 * name. ColumnName gives the column text, and WordField gives a second field name.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class HematologyModel : IndexableModel<HematologyModel>
    {
        /// <summary>
        /// Each WordField here matches its property name except on PlateletCount and RBCMorphology,
        /// where the shorter forms "Platelets" and "RBCMorph" are used.
        /// </summary>
        [ColumnName("Basophils")]
        [WordField("Basophils")]
        [DataMember]
        public DoubleData Basophils { get; set; }

        [ColumnName("Eosinophils")]
        [WordField("Eosinophils")]
        [DataMember]
        public DoubleData Eosinophils { get; set; }

        [ColumnName("Hb")]
        [WordField("Hb")]
        [DataMember]
        public DoubleData Hb { get; set; }

        [ColumnName("Hct")]
        [WordField("Hct")]
        [DataMember]
        public DoubleData Hct { get; set; }

        [ColumnName("Lymphocytes")]
        [WordField("Lymphocytes")]
        [DataMember]
        public DoubleData Lymphocytes { get; set; }

        [ColumnName("MCV")]
        [WordField("MCV")]
        [DataMember]
        public DoubleData MCV { get; set; }

        [ColumnName("Monocytes")]
        [WordField("Monocytes")]
        [DataMember]
        public DoubleData Monocytes { get; set; }

        [ColumnName("Neutrophils")]
        [WordField("Neutrophils")]
        [DataMember]
        public DoubleData Neutrophils { get; set; }

        /// <summary>
        /// The column "Platelet count", the WordField "Platelets" and the property PlateletCount
        /// all differ, and only PlateletCount works as the indexer key.
        /// </summary>
        [ColumnName("Platelet count")]
        [WordField("Platelets")]
        [DataMember]
        public DoubleData PlateletCount { get; set; }

        /// <summary>
        /// The column text has a space ("WBC Count") but the WordField and property name do not, so
        /// the two spellings are not interchangeable.
        /// </summary>
        [ColumnName("WBC Count")]
        [WordField("WBCCount")]
        [DataMember]
        public DoubleData WBCCount { get; set; }

        /// <summary>
        /// Morphology is a descriptive finding, so it is held as text.
        /// </summary>
        [ColumnName("RBC Morphology")]
        [WordField("RBCMorph")]
        [DataMember]
        public StringData RBCMorphology { get; set; }
    }
}
