using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Checkup.Core.Entities.Hospital
{
    /// <summary>
    /// One lab result chosen for a visit. The list is kept as JSON in LabHolder.LabViewJson, so
    /// every kept value is a DataMember.
    /// </summary>
    public class LabItem : ReactiveObject
    {
        [DataMember, Reactive] public LabStatus Status { get; set; }
        [DataMember, Reactive] public DateTime Date { get; set; }
        [DataMember, Reactive] public string LabCode { get; set; }
        [DataMember, Reactive] public string Name { get; set; }
        [DataMember, Reactive] public string Result { get; set; }
        [DataMember, Reactive] public string NormalLimit { get; set; }
        [DataMember, Reactive] public string Unit { get; set; }

        /// <summary>
        /// The group that holds this item.
        /// </summary>
        [DataMember, Reactive] public LabGroupItem Group { get; set; }
    }

    /// <summary>
    /// A result that is concluded on its own rather than with its group.
    /// </summary>
    public class StandaloneLabItem : LabItem
    {
        [DataMember, Reactive] public string Conclusion { get; set; }
    }

    /// <summary>
    /// The chosen results of one lab group and the group's conclusion.
    /// </summary>
    public class LabGroupItem : ReactiveObject
    {
        [DataMember, Reactive] public LabGroup Group { get; set; }

        /// <summary>
        /// Observable, so lists built from the groups follow items added to a group.
        /// </summary>
        [DataMember] public ObservableCollection<LabItem> Labs { get; set; } = new ObservableCollection<LabItem>();

        [DataMember, Reactive] public string Conclusion { get; set; }
    }
}
