using System;
using Checkup.Core.Entities.Hospital;

namespace Checkup.Core.Entities
{
    /// <summary>
    /// Lists the hospital lab codes whose results fill the marked view property. CheckUpLabsView
    /// reads these to map a code to its group, its display name and whether it stands alone.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class LabAttribute : Attribute
    {
        public LabAttribute(params string[] codes)
        {
            Codes = codes;
        }

        public string[] Codes { get; }

        /// <summary>
        /// A standalone result carries a conclusion of its own rather than sharing its group's.
        /// </summary>
        public bool Standalone { get; set; }

        /// <summary>
        /// Name shown for the result; when unset the property name is used.
        /// </summary>
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Marks a lab view class as the properties of one lab group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LabGroupAttribute : Attribute
    {
        public LabGroupAttribute(LabGroup group)
        {
            Group = group;
        }

        public LabGroup Group { get; }

        public string DisplayName { get; set; }
    }
}
