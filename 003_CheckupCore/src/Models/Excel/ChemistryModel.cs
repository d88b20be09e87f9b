/*
 * Holds one participant's chemistry results as DoubleData values. Each property has DataMember, so
 * IndexableModel lists it in Properties and lets callers reach it by name. ColumnName gives the
 * column text the value belongs to, and WordField gives a second field name where one is defined.
 */
using System.Runtime.Serialization;
using Checkup.Core.Models.Csv;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    public class ChemistryModel : IndexableModel<ChemistryModel>
    {
        /// <summary>
        /// The indexer matches the property name (AlkalinePhosphatase), not the column text
        /// "Alk.phos" or the WordField "Li.ALP", so callers must pass the C# name.
        /// </summary>
        [ColumnName("Alk.phos")]
        [WordField("Li.ALP")]
        [DataMember]
        public DoubleData AlkalinePhosphatase { get; set; }

        [ColumnName("SGOT")]
        [WordField("Li.AST")]
        [DataMember]
        public DoubleData SGOT { get; set; }

        [ColumnName("SGPT")]
        [WordField("Li.ALT")]
        [DataMember]
        public DoubleData SGPT { get; set; }

        [ColumnName("Uric acid")]
        [WordField("UricA")]
        [DataMember]
        public DoubleData UricAcid { get; set; }

        [ColumnName("Blood Sugar")]
        [WordField("BS.FBS")]
        [DataMember]
        public DoubleData BloodSugar { get; set; }

        /// <summary>
        /// HbA1C has a column name but no WordField, so anything keyed on WordField has no entry
        /// for it.
        /// </summary>
        [ColumnName("HbA1C")]
        [DataMember]
        public DoubleData HbA1C { get; set; }

        [ColumnName("HDL-C")]
        [WordField("Lp.HDL-C")]
        [DataMember]
        public DoubleData HDL_C { get; set; }

        [ColumnName("LDL-C")]
        [WordField("Lp.LDL-C")]
        [DataMember]
        public DoubleData LDL_C { get; set; }

        [ColumnName("Triglyceride")]
        [WordField("Lp.TG")]
        [DataMember]
        public DoubleData Triglyceride { get; set; }

        [ColumnName("Cholesterol")]
        [WordField("Lp.TC")]
        [DataMember]
        public DoubleData Cholesterol { get; set; }

        /// <summary>
        /// BUN and SerumCreatinine also carry no WordField, though they can still be reached
        /// through the indexer and enumeration.
        /// </summary>
        [ColumnName("BUN")]
        [DataMember]
        public DoubleData BUN { get; set; }

        [ColumnName("Serum Creatinine")]
        [DataMember]
        public DoubleData SerumCreatinine { get; set; }

        [ColumnName("GFR")]
        [WordField("Kd.GFR")]
        [DataMember]
        public DoubleData GFR { get; set; }
    }
}
