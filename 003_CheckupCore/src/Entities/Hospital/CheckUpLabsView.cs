using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Checkup.Core.Entities.Hospital
{
    /// <summary>
    /// Lookup tables built once from the [LabGroup] and [Lab] attributes of the lab view classes.
    /// A code listed on several properties keeps the first one found.
    /// </summary>
    public static class CheckUpLabsView
    {
        static readonly Type[] Views =
        {
            typeof(CBCView),
            typeof(UAView),
            typeof(LiverView),
            typeof(LipidView),
            typeof(KidneyView),
            typeof(SerologyView),
            typeof(HepatitisBView),
        };

        public static Dictionary<string, LabGroup> LabCode_GroupEnum { get; } = new Dictionary<string, LabGroup>();
        public static Dictionary<string, bool> LabCode_Standalone { get; } = new Dictionary<string, bool>();
        public static Dictionary<string, string> LabCode_DisplayName { get; } = new Dictionary<string, string>();
        public static Dictionary<LabGroup, string> LabGroup_DisplayName { get; } = new Dictionary<LabGroup, string>();

        static CheckUpLabsView()
        {
            foreach (var view in Views)
            {
                var group = view.GetCustomAttribute<LabGroupAttribute>();
                LabGroup_DisplayName.TryAdd(group.Group, group.DisplayName ?? group.Group.ToString());

                foreach (var property in view.GetProperties())
                {
                    var lab = property.GetCustomAttribute<LabAttribute>();
                    if (lab == null)
                    {
                        continue;
                    }

                    foreach (var code in lab.Codes)
                    {
                        LabCode_GroupEnum.TryAdd(code, group.Group);
                        LabCode_Standalone.TryAdd(code, lab.Standalone);
                        LabCode_DisplayName.TryAdd(code, lab.DisplayName ?? property.Name);
                    }
                }
            }

            // Groups that no view describes (unknown, manual, imaging…) are named by their value,
            // so every group a lab list can hold has a heading.
            foreach (var group in Enum.GetValues(typeof(LabGroup)).Cast<LabGroup>())
            {
                LabGroup_DisplayName.TryAdd(group, group.ToString());
            }
        }
    }
}
