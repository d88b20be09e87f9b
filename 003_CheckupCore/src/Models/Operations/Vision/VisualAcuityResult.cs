using Checkup.Core.Entities.Operations.Vision;
using System.Text.RegularExpressions;

namespace Checkup.Core.Models.Operations.Vision
{
    /// <summary>
    /// Reads the Snellen fractions of the last test taken (test 2 when both of its eyes are filled,
    /// else test 1). Each eye must see 20/30 (6/9) or better; an unreadable value fails.
    /// </summary>
    public class VisualAcuityResult
    {
        public const double NormalAcuity = 20.0 / 30.0;

        static readonly Regex VAPATTERN = new Regex("(?<front>\\d+(\\.\\d+)?)\\s*\\/\\s*(?<back>\\d+(\\.\\d+)?)", RegexOptions.Compiled);

        public bool IsRightNormal { get; }
        public bool IsLeftNormal { get; }
        public bool IsNormal => IsRightNormal && IsLeftNormal;

        public string SuggestConclusion { get; }

        public VisualAcuityResult(VisualAcuityData data)
        {
            var test2 = !string.IsNullOrWhiteSpace(data.Test2_LeftEye) && !string.IsNullOrWhiteSpace(data.Test2_RightEye);
            var right = test2 ? data.Test2_RightEye : data.Test1_RightEye;
            var left = test2 ? data.Test2_LeftEye : data.Test1_LeftEye;

            IsRightNormal = ReadVA(right) >= NormalAcuity;
            IsLeftNormal = ReadVA(left) >= NormalAcuity;

            if (IsNormal)
                SuggestConclusion = "สายตาปกติ";
            else if (!IsRightNormal && !IsLeftNormal)
                SuggestConclusion = "สายตาผิดปกติทั้งสองข้าง";
            else
                SuggestConclusion = IsRightNormal ? "สายตาข้างซ้ายผิดปกติ" : "สายตาข้างขวาผิดปกติ";
        }

        /// <summary>
        /// "20/40" gives 0.5; text with no fraction gives 0.
        /// </summary>
        static double ReadVA(string va)
        {
            var match = VAPATTERN.Match(va ?? string.Empty);
            if (!match.Success)
                return 0;
            var back = double.Parse(match.Groups["back"].Value, System.Globalization.CultureInfo.InvariantCulture);
            return back == 0 ? 0 : double.Parse(match.Groups["front"].Value, System.Globalization.CultureInfo.InvariantCulture) / back;
        }
    }
}
