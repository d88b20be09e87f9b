/*
 * Judges one set of occupational vision measurements against the thresholds for the worker's job
 * class. The constructor maps the job classification to a shared requirement instance, records it,
 * and runs Verify once. Verify fills every pass flag and the suggested conclusion, which callers
 * can only read afterwards. Acuity strings such as "6/9" become ratios through ReadVA before
 * comparison. The colour-deficiency flags come from individual colour-plate answers rather than
 * from the requirement.
 */
using Checkup.Client.Core.Model.Testing.Visual;
using Checkup.Core.Entities.Operations.Vision;
using System;
using System.Text.RegularExpressions;

namespace Checkup.Core.Models.Operations.Vision
{
    public class OccupationalVisionResult
    {
        /// <summary>
        /// Finds the first "digits/digits" pair anywhere in the text. Both digit groups may be
        /// empty, so a lone "/" matches but then fails to parse.
        /// </summary>
        static Regex VAPATTERN = new Regex("(?<front>\\d*)\\/(?<back>\\d*)", RegexOptions.Compiled);
        public bool Is_FarBinoVA_Pass { get; private set; }
        public bool Is_FarLeftVA_Pass { get; private set; }
        public bool Is_FarRightVA_Pass { get; private set; }
        public bool Is_NearBinoVA_Pass { get; private set; }
        public bool Is_NearLeftVA_Pass { get; private set; }
        public bool Is_NearRightVA_Pass { get; private set; }

        public bool Is_Fusion_Pass { get; private set; }
        public bool Is_Depth_Pass { get; private set; }

        public bool Is_Protanomaly { get; private set; }
        public bool Is_Deuteranomaly { get; private set; }
        public bool Is_Tritanomaly { get; private set; }
        /// <summary>
        /// True only when none of the three deficiency flags is set.
        /// </summary>
        public bool Is_NormalColorVision => Is_Protanomaly == false && Is_Tritanomaly == false && Is_Deuteranomaly == false;

        public bool Is_VerticalPhoria_Pass { get; private set; }
        public bool Is_HorizontalPhoria_Pass { get; private set; }
        public bool Is_LeftVF_Pass { get; private set; }
        public bool Is_RightVF_Pass { get; private set; }

        /// <summary>
        /// One of the shared Default singletons, assigned by reference in the constructor.
        /// </summary>
        public BaseJobVisionRequirement CurrentRequirement { get; private set; }
        /// <summary>
        /// Builds one CRLF-terminated line for each deficiency flag that is set, in protan, deutan,
        /// tritan order. The result is an empty string when colour vision is normal.
        /// </summary>
        public string ColorBlindndessInterpretation
        {
            get
            {
                string result = string.Empty;
                result += Is_Protanomaly ? "ตาบอดสีแดง (Protanomaly) \r\n" : string.Empty;
                result += Is_Deuteranomaly ? "ตาบอดสีเขียว (Deuteranomaly) \r\n" : string.Empty;
                result += Is_Tritanomaly ? "ตาบอดน้ำเงิน-เหลือง (Tritanomaly) \r\n" : string.Empty;
                return result;
            }
        }
        /// <summary>
        /// Verify sets this to one of two fixed strings: the first when all thirteen checks pass,
        /// the second otherwise.
        /// </summary>
        public string SuggestedConclusion { get; private set; }
        /// <summary>
        /// Each case records the requirement and verifies against that same Default instance. Any
        /// classification value without its own case falls to the Unspecific thresholds. A null
        /// data argument throws on the first member read.
        /// </summary>
        public OccupationalVisionResult(OccupationalVisionData data)
        {
            switch (data.JobClassification)
            {
                case JobClassification.Clercrical:
                    {
                        CurrentRequirement = ClercricalVisionRequirement.Default;
                        Verify(ClercricalVisionRequirement.Default, data);
                    }
                    break;
                case JobClassification.Inspection:
                    {
                        CurrentRequirement = InspectionVisionRequirement.Default;
                        Verify(InspectionVisionRequirement.Default, data);
                    }
                    break;
                case JobClassification.VehicleOperator:
                    {
                        CurrentRequirement = VehicleOperatorVisionRequirement.Default;
                        Verify(VehicleOperatorVisionRequirement.Default, data);
                    }
                    break;
                case JobClassification.MachineOperator:
                    {
                        CurrentRequirement = MachineOperatorVisionRequirement.Default;
                        Verify(MachineOperatorVisionRequirement.Default, data);
                    }
                    break;
                case JobClassification.Skill:
                    {
                        CurrentRequirement = SkillVisionRequirement.Default;
                        Verify(SkillVisionRequirement.Default, data);
                    }
                    break;
                case JobClassification.Unskill:
                    {
                        CurrentRequirement = UnskillVisionRequirement.Default;
                        Verify(UnskillVisionRequirement.Default, data);
                    }
                    break;
                default:
                    {
                        CurrentRequirement = UnspecificVisionRequirement.Default;
                        Verify(UnspecificVisionRequirement.Default, data);
                    }
                    break;
            }
        }

        private void Verify(BaseJobVisionRequirement jobVisionRequirement, OccupationalVisionData data)
        {
            // Example with Inspection: a far binocular reading of "6/12" gives 0.5, below the 4/7
            // (about 0.571) minimum, so it fails. Under the base, "6/9" yields the same double as
            // 2/3, because both are rounded from the same real value, so it passes the >= check.
            Is_FarBinoVA_Pass = ReadVA(data.Far_BionocularVisualAcuity) >= jobVisionRequirement.MinimumFarBinocularVision;
            Is_FarLeftVA_Pass = ReadVA(data.Far_LeftVisualAcuity) >= jobVisionRequirement.MinimumFarLeftVision;
            Is_FarRightVA_Pass = ReadVA(data.Far_RightVisualAcuity) >= jobVisionRequirement.MinimumFarRightVision;

            Is_NearBinoVA_Pass = ReadVA(data.Near_BionocularVisualAcuity) >= jobVisionRequirement.MinimumNearBinocularVision;
            Is_NearLeftVA_Pass = ReadVA(data.Near_LeftVisualAcuity) >= jobVisionRequirement.MinimumNearLeftVision;
            Is_NearRightVA_Pass = ReadVA(data.Near_RightVisualAcuity) >= jobVisionRequirement.MinimumNearRightVision;
            // Fusion must equal the requirement's image exactly; every requirement class chosen
            // here inherits FourDots from the base.
            Is_Fusion_Pass = (data.Fusion == jobVisionRequirement.Fusion);
            // Strict less-than: a disparity equal to the limit fails, for example 70 against the
            // Inspection limit of 70.
            Is_Depth_Pass = data.DepthPerception < jobVisionRequirement.MinimumDepthPerceptionDisparity_LESS_THAN;

            // Each deficiency flag is raised when any one of its four plate answers is false. The
            // three sets share no answer, so one wrong answer raises exactly one flag.
            Is_Protanomaly = !data.ColorVision_Image2_1 || !data.ColorVision_Image3_2 || !data.ColorVision_Image5_1 || !data.ColorVision_Image6_2;
            Is_Deuteranomaly = !data.ColorVision_Image1_2 || !data.ColorVision_Image3_1 || !data.ColorVision_Image4_2 || !data.ColorVision_Image6_1;
            Is_Tritanomaly = !data.ColorVision_Image1_1 || !data.ColorVision_Image2_2 || !data.ColorVision_Image4_1 || !data.ColorVision_Image5_2;

            // Judged by magnitude, so −0.8 and 0.8 give the same result. The test is strict, so a
            // vertical phoria of exactly 1 fails against the base limit of 1.
            Is_VerticalPhoria_Pass = Math.Abs(data.VerticalPhoria) < jobVisionRequirement.VerticalPhoria_Not_Over;
            Is_HorizontalPhoria_Pass = Math.Abs(data.HorizontalPhoria) < jobVisionRequirement.HorizontalPhoria_Not_Over;
            // Greater-or-equal, so 140 passes; none of the requirement classes chosen here
            // overrides the 140 default.
            Is_LeftVF_Pass = data.LeftVisualField >= jobVisionRequirement.VisualFieldLeft;
            Is_RightVF_Pass = data.RightVisualField >= jobVisionRequirement.VisualFieldRight;
            // Colour vision enters only through Is_NormalColorVision, so any single deficiency
            // flag turns the conclusion into the failing string.
            if (Is_FarBinoVA_Pass && Is_FarLeftVA_Pass && Is_FarRightVA_Pass && Is_NearBinoVA_Pass && Is_NearLeftVA_Pass &&
                Is_NearRightVA_Pass && Is_Fusion_Pass && Is_Depth_Pass && Is_NormalColorVision && Is_VerticalPhoria_Pass &&
                Is_HorizontalPhoria_Pass && Is_LeftVF_Pass && Is_RightVF_Pass)
                SuggestedConclusion = "ผ่านเกณฑ์";
            else
                SuggestedConclusion = "ไม่ผ่านเกณฑ์";
        }

        /// <summary>
        /// Splits an acuity string into numerator and denominator and returns true only when the
        /// pattern matches and both parts parse. A part that fails to parse is left as 0 by
        /// TryParse, and both outs are 0 when nothing matches.
        /// </summary>
        private bool ReadVA(string VAstring, out double front, out double back)
        {


            var match = VAPATTERN.Match(VAstring);
            if(match.Success)
            {
                var l = double.TryParse(match.Groups["front"].Value, out front);
                var r = double.TryParse(match.Groups["back"].Value, out back);
                return l && r;
            }
            front = 0;
            back = 0;
            return false;
        }
        /// <summary>
        /// Returns the numerator divided by the denominator. A missing pattern or an empty or
        /// unparsable part gives 0, so such a reading fails every positive minimum. A null string
        /// makes Regex.Match throw ArgumentNullException.
        /// </summary>
        private double ReadVA(string VAstring)
        {
            var match = VAPATTERN.Match(VAstring);
            if (match.Success)
            {
                var l = double.TryParse(match.Groups["front"].Value, out var front);
                var r = double.TryParse(match.Groups["back"].Value, out var back);
                if(l && r)
                {
                    return front / back;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }
    }

}
