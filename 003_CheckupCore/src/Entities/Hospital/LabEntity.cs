using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Checkup.Core.Entities.Hospital
{
    /// <summary>
    /// One row of the hospital's lab result view (ResultView), read only. Status and the display
    /// name are not columns: they come from the lab code, through CheckUpLabsView.
    /// </summary>
    public class LabEntity
    {
        public string HN { get; set; }
        public DateTime RequestDate { get; set; }
        public string InternalLabCode { get; set; }
        public string DatabaseLabName { get; set; }
        public string result { get; set; }
        public string NormalLimit { get; set; }

        /// <summary>
        /// Unit of the result.
        /// </summary>
        public string ITMUN { get; set; }

        /// <summary>
        /// The hospital's own grouping of the test (column "กลุ่ม").
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Known when the code belongs to one of the lab views, otherwise Unknown.
        /// </summary>
        [NotMapped]
        public LabStatus Status => InternalLabCode != null && CheckUpLabsView.LabCode_GroupEnum.ContainsKey(InternalLabCode)
            ? LabStatus.Known
            : LabStatus.Unknown;

        /// <summary>
        /// The view's name for a known code, the database name otherwise.
        /// </summary>
        [NotMapped]
        public string DisplayLabName => InternalLabCode != null && CheckUpLabsView.LabCode_DisplayName.TryGetValue(InternalLabCode, out var name)
            ? name
            : DatabaseLabName;
    }
}
