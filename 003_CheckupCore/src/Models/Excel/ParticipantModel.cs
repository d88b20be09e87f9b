/*
 * Gathers one participant's records: each section model, a custom suggestion text and a list of
 * InterpretationModel entries. Only IdentityData and Suggestions are created at construction; the
 * other sections stay null until assigned.
 */
using System.Runtime.Serialization;
using DynamicData;
using DynamicData.Binding;
using Newtonsoft.Json;

namespace Checkup.Core.Models.Excel
{
    /// <summary>
    /// Every DataMember here is a nested model, a string or a collection, so the indexer returns
    /// whole section objects.
    /// </summary>
    public class ParticipantModel : IndexableModel<ParticipantModel>
    {
        [DataMember]
        public UrinalysisModel UrinalysisData { get; set; }

        [DataMember]
        public HistoryData HistoryData { get; set; }

        [DataMember]
        public ImagingModel ImagingData { get; set; }

        [DataMember]
        public StoolModel StoolData { get; set; }

        [DataMember]
        public PapModel PapSmearData { get; set; }

        [DataMember]
        public ExaminationModel ExaminationData { get; set; }

        [DataMember]
        public HematologyModel HematologyData { get; set; }

        [DataMember]
        public ChemistryModel ChemistryData { get; set; }

        [DataMember]
        public string CustomSuggestion { get; set; }
        
        [DataMember]
        public IdentityModel IdentityData { get; set; } = new IdentityModel();

        /// <summary>
        /// ObservableCollectionExtended raises change notifications, so bound views update when
        /// items are added or removed.
        /// </summary>
        [DataMember]
        public ObservableCollectionExtended<InterpretationModel> Suggestions { get; set; }
            = new ObservableCollectionExtended<InterpretationModel>();
    }
}
