/*
 * Turns a participant's numeric lab and exam values into InterpretationModel results.
 * Interpretator2 walks the participant's sub-models and maps known property names to keys of the
 * NormalValues table. For each such value it grades the number with the first gender-matching set
 * of ranges; a match marks the DoubleData as interpreted and appends the model to
 * participant.Suggestions. BMI also copies its verdict onto Weight, and eGFR is graded in place of
 * creatinine when it is present. The other public methods grade single values against thresholds
 * written into the code, without using the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Checkup.Core.Entities;
using Checkup.Core.Models.Excel;

namespace Checkup.Core.Interpretator
{
    /// <summary>
    /// Holds no mutable state of its own; the only shared data are the two readonly key maps below
    /// and the NormalValues table they point into.
    /// </summary>
    public static class CheckupsInterpretators
    {
        /// <summary>
        /// Returns the result of the first NormalValue in the item whose Gender flags contain the
        /// given gender, so entry order in the table matters. For example, for Uric a female
        /// participant skips the Male entry and is graded by the Female one. Returns null for a
        /// null value or when no entry accepts the gender. NormalValues.All[key] throws
        /// KeyNotFoundException for a key that is not in the table.
        /// </summary>
        static InterpretationModel NumericalInterpretator(string key, double? value, CheckupGender gender)
        {
            if (value != null)
            {
                var val = value.Value;
                foreach (var item in NormalValues.All[key].NormalValues)
                {
                    // HasFlag is true only when every bit of gender is set in item.Gender; entries
                    // built without a gender carry Male | Female and so accept either single
                    // gender.
                    if (item.Gender.HasFlag(gender))
                    {
                        // Returning here means a later entry for the same gender is never
                        // consulted.
                        return item.CheckValue(val);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a sub-model property name, as produced by nameof, to the abbreviation under which
        /// NormalValues.All stores its ranges. Only properties listed here are graded in the
        /// generic loop of Interpretator2, and each value must be a key in NormalValues or the
        /// lookup throws. Keys are compared case-sensitively with PropertyInfo.Name.
        /// </summary>
        static readonly Dictionary<string, string> SingularInterpretationKey = new Dictionary<string, string>()
        {
            { nameof(ChemistryModel.HDL_C), "HDL" },
            { nameof(ChemistryModel.LDL_C), "LDL" },
            { nameof(ChemistryModel.Triglyceride), "TG" },
            { nameof(ChemistryModel.Cholesterol), "TC" },
            { nameof(ChemistryModel.BloodSugar), "FBS" },
            { nameof(ChemistryModel.HbA1C), "HbA1C" },
            { nameof(ChemistryModel.UricAcid), "Uric" },
            { nameof(HematologyModel.WBCCount), "WBC" },
            { nameof(HematologyModel.Eosinophils), "Eosinophil" },
            { nameof(HematologyModel.PlateletCount), "Platelet" },
            { nameof(ChemistryModel.BUN), "BUN" },
            { nameof(ChemistryModel.AlkalinePhosphatase), "ALP" }
        };
        /// <summary>
        /// Values handled after the generic loop, because BMI also sets Weight and eGFR and
        /// creatinine exclude each other; listing them in SingularInterpretationKey as well would
        /// grade them twice and add duplicate suggestions.
        /// </summary>
        static readonly Dictionary<string, string> MultiInterpretationKey = new Dictionary<string, string>()
        {
            { nameof(ExaminationModel.BMI), "BMI" },
            { nameof(ChemistryModel.SerumCreatinine), "Cr" },
            { nameof(ChemistryModel.GFR), "eGFR" }
        };

        /// <summary>
        /// Grades every recognized value on the participant in place and appends each result to
        /// participant.Suggestions. Nothing here clears that list, so a second call appends the
        /// same results again. participant.IdentityData and participant.Suggestions must be
        /// non-null once any value is graded.
        /// </summary>
        public static void Interpretator2(this ParticipantModel participant)
        {
            // Each enumerated member exposes a Name that is fed back into the participant's
            // indexer to fetch the sub-model.
            foreach (var i in participant)
            {
                // Held as dynamic so it can be enumerated below without a static type; anything
                // not implementing IIndexableModel, null included, is skipped.
                dynamic? subData = participant[i.Name];
                if (subData is IIndexableModel m)
                {
                    // Each element is cast to PropertyInfo; an element of another type makes the
                    // cast throw InvalidCastException.
                    foreach (var j in subData)
                    {
                        var property = (System.Reflection.PropertyInfo) j;
                        // A null or non-DoubleData property fails the pattern and is skipped, as
                        // is any property name missing from the map. For example, a chemistry
                        // property named HDL_C is graded under "HDL".
                        if (m[property.Name] is DoubleData d &&
                            SingularInterpretationKey.TryGetValue(property.Name, out var key))
                        {
                            ParticipantInterpretator(participant, d, key);
                        }
                    }
                }
            }

            // For example, a BMI of 27 falls in the [25,30) range, so both the BMI data and Weight
            // get IsNormal false and IsInterpreted true, though weight has no ranges of its own
            // and adds no suggestion.
            if (participant.ExaminationData?.BMI is {} bmi)
            {
                // bmiInterpretation is null when the BMI value is null or has no matching range, and
                // the next lines then throw NullReferenceException.
                var bmiInterpretation = ParticipantInterpretator(participant, bmi, MultiInterpretationKey[nameof(ExaminationModel.BMI)]);
                if (participant.ExaminationData?.Weight is {} w)
                {
                    w.IsNormal = bmiInterpretation.IsNormal;
                    w.IsInterpreted = true;
                }
            }

            // eGFR takes precedence: when a GFR entry exists, creatinine is left uninterpreted and
            // adds no suggestion; creatinine is graded only as the fallback.
            if (participant.ChemistryData?.GFR is {} gfr)
            {
                ParticipantInterpretator(participant, gfr, MultiInterpretationKey[nameof(ChemistryModel.GFR)]);
            } 
            else if (participant.ChemistryData?.SerumCreatinine is {} cr)
            {
                ParticipantInterpretator(participant, cr, MultiInterpretationKey[nameof(ChemistryModel.SerumCreatinine)]);
            }
        }

        /// <summary>
        /// Grades one DoubleData with the participant's gender and records the outcome on both the
        /// data and the participant. When NumericalInterpretator returns null, the data is left
        /// untouched and null goes back to the caller.
        /// </summary>
        static InterpretationModel ParticipantInterpretator(ParticipantModel participant, DoubleData data,
            string interpretationKey)
        {
            // data.Value always boxes a double, so the cast cannot fail and the null check in
            // NumericalInterpretator is never reached from here.
            var suggestion =
                NumericalInterpretator(interpretationKey, (double) data.Value, participant.IdentityData.Gender);
            if (suggestion != null)
            {
                data.IsInterpreted = true;
                data.IsNormal = suggestion.IsNormal;
                // Normal results are appended too, in the order Interpretator2 visits the values.
                participant.Suggestions.Add(suggestion);
            }

            return suggestion;
        }

        /// <summary>
        /// Uses a cutoff of 13 for Male and 12 for Female. Below the cutoff, an MCV of 80 or more
        /// picks the plain anemia message and an MCV under 80 picks the small-cell message. For
        /// example, a female with hb 11.5 and mcv 72 gets the small-cell message, and IsNormal is
        /// not set to true. A Gender other than Male or Female falls through the switch, so only
        /// Tag and Topic are returned.
        /// </summary>
        public static InterpretationModel Hb(double hb, double mcv, Gender gender)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "Anemia",
                Topic = "ฮีโมโกลบิน Hb",
            };
            switch (gender)
            {
                case Gender.Male:
                    if (hb >= 13)
                    {
                        interpretation.Result = "ปกติ";
                        interpretation.IsNormal = true;
                    }
                    else
                    {
                        // MCV is only consulted for low hemoglobin; a normal hb ignores mcv
                        // entirely.
                        if (mcv >= 80)
                        {
                            interpretation.Result = "โลหิตจาง";
                            interpretation.Suggestion = "ควรปรึกษาแพทย์เมื่อมีอาการผิดปกติ เช่น เหนื่อยง่าย หน้ามืด เวียนศีรษะบ่อย";
                        }
                        else
                        {
                            interpretation.Result = "โลหิตจาง เม็ดเลือดแดงขนาดเล็ก";
                            interpretation.Suggestion = "เข้าได้กับภาวะพาหะธาลัสซีเมีย หรือขาดธาตุเหล็ก ควรปรึกษาแพทย์เมื่อมีอาการผิดปกติ เช่น เหนื่อยง่าย หน้ามืด เวียนศีรษะบ่อย";
                        }
                    }
                    break;
                case Gender.Female:
                    if (hb >= 12)
                    {
                        interpretation.Result = "ปกติ";
                        interpretation.IsNormal = true;
                    }
                    else
                    {
                        if (mcv >= 80)
                        {
                            interpretation.Result = "โลหิตจาง";
                            interpretation.Suggestion = "ควรปรึกษาแพทย์เมื่อมีอาการผิดปกติ เช่น เหนื่อยง่าย หน้ามืด เวียนศีรษะบ่อย";
                        }
                        else
                        {
                            interpretation.Result = "โลหิตจาง เม็ดเลือดแดงขนาดเล็ก";
                            interpretation.Suggestion = "เข้าได้กับภาวะพาหะธาลัสซีเมีย หรือขาดธาตุเหล็ก ควรปรึกษาแพทย์เมื่อมีอาการผิดปกติ เช่น เหนื่อยง่าย หน้ามืด เวียนศีรษะบ่อย";
                        }
                    }
                    break;
            }
            return interpretation;
        }

        /// <summary>
        /// A single cutoff decides the result: 40 or above is normal, while 39.9 gives the anemia
        /// result and its suggestion.
        /// </summary>
        public static InterpretationModel Hct(double hct, Gender gender)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "Anemia",
                Topic = "ฮีมาโตคริต Hct",
            };
            if (hct >= 40)
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            else
            {
                interpretation.Result = "โลหิตจาง";
                interpretation.Suggestion = "ควรปรึกษาแพทย์เมื่อมีอาการผิดปกติ เช่น เหนื่อยง่าย หน้ามืด เวียนศีรษะบ่อย";
            }

            return interpretation;
        }

        /// <summary>
        /// The boundary 1.2 belongs to the abnormal side, the same as the [1.2,) range under "Cr"
        /// in NormalValues: 1.19 is normal and 1.2 is not.
        /// </summary>
        public static InterpretationModel Cr(double cr)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "Kidney",
                Topic = "การทำงานของไต Creatinine",
            };
            if (cr >= 1.2)
            {
                interpretation.Result = "การทำงานของไตบกพร่อง";
                interpretation.Suggestion = "ควรลดทานเค็ม ควรปรึกษาแพทย์และตรวจการทำงานของไตซ้ำอีก 2 สัปดาห์";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }

            return interpretation;
        }

        /// <summary>
        /// Bands are tested from the top down, so each else-if only sees values below the previous
        /// cutoff. For example, 75 fails &gt;= 90 and passes &gt;= 60, which gives the stage 2
        /// result. Anything under 15, negatives included, reaches stage 5. Only 90 and above sets
        /// IsNormal.
        /// </summary>
        public static InterpretationModel GFR(double gfr)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "Kidney",
                Topic = "การทำงานของไต eGFR",
            };
            if (gfr >= 90)
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            else if (gfr >= 60)
            {
                interpretation.Result = "อัตราการกรองของไตลดลงเล็กน้อย (GFR stage 2)";
                interpretation.Suggestion = "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุ และควรลดทานเค็ม";
            }
            else if (gfr >= 30)
            {
                interpretation.Result = "อัตราการกรองของไตลดลง (GFR stage 3)";
                interpretation.Suggestion = "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุ และควรลดทานเค็ม";
            }
            else if (gfr >= 15)
            {
                interpretation.Result = "อัตราการกรองของไตลดลงมาก (GFR stage 4)";
                interpretation.Suggestion = "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุโดยด่วน";
            }
            else
            {
                interpretation.Result = "อัตราการกรองของไตลดลงมาก (GFR stage 5)";
                interpretation.Suggestion = "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุโดยด่วน";
            }

            return interpretation;
        }

        /// <summary>
        /// Grades on the larger of AST and ALT when both are present, otherwise on whichever one is
        /// present. Returns null when both are null.
        /// </summary>
        public static InterpretationModel ASTALT(double? ast, double? alt)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "ASTALT",
                Topic = "การทำงานของตับ ALT, AST",
            };
            // -1 marks that no input was supplied; any non-null input overwrites it before the
            // check below.
            double? value = -1;
            
            if (ast != null)
            {
                value = ast;
            }

            if (alt != null)
            {
                value = alt;
            }
            
            if (ast != null && alt != null)
            {
                // For example, ast 35 and alt 45 give 45, which is above 40 but not above 60, so
                // the mild result is chosen.
                value = Math.Max((double)ast, (double)alt);
            }
            
            if (value == -1)
            {
                return null;
            }
            
            // Both cutoffs are strict: exactly 40 is normal and exactly 60 falls in the mild band.
            if (value > 60)
            {
                interpretation.Result = "ตับอักเสบ";
                interpretation.Suggestion =
                    "ควรปรึกษาแพทย์และตรวจการทำงานของตับซ้ำอีก 2 เดือน และ งดดื่มเครื่องดื่มแอลกอฮอล์ (สุรา เบียร์) ควรหลีกเลี่ยงการซื้อยารับประทานเอง";
            }
            else if (value > 40)
            {
                interpretation.Result = "ตับอักเสบเล็กน้อย";
                interpretation.Suggestion = "ไม่ควรดื่มเครื่องดื่มแอลกอฮอล์ (สุรา เบียร์) ควรหลีกเลี่ยงการซื้อยารับประทานเอง";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }

            return interpretation;
        }

        /// <summary>
        /// The cutoffs are inclusive lower bounds: 5.7 is prediabetes while 5.69 is normal, and 6.5
        /// is the first diabetic value.
        /// </summary>
        public static InterpretationModel HbA1C(double hba1c)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "HbA1C",
                Topic = "ฮีโมโกลบินเอวันซี HbA1C",
            };
            if (hba1c >= 6.5)
            {
                interpretation.Result = "โรคเบาหวาน";
                interpretation.Suggestion = "ควรปรึกษาแพทย์เพื่อตรวจรักษา ควรลดทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง";
            }
            else if (hba1c >= 5.7)
            {
                interpretation.Result = "ภาวะเสี่ยงต่อเบาหวาน (Prediabetes)";
                interpretation.Suggestion =
                    "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลสะสม (HbA1C) ซ้ำอีก 3 เดือน ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }

            return interpretation;
        }

        /// <summary>
        /// The three abnormal bands differ only in their follow-up text. For example, 105 fails
        /// &gt;= 126 and &gt;= 111 and lands in the &gt;= 101 band, while 100 is normal.
        /// </summary>
        public static InterpretationModel FBS(double fbs)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "FBS",
                Topic = "น้ำตาลในเลือด FBS",
            };
            if (fbs >= 126)
            {
                interpretation.Result = "โรคเบาหวาน";
                interpretation.Suggestion =
                    "ควรปรึกษาแพทย์เพื่อรักษาและตรวจระดับน้ำตาลซ้ำอีก 2 สัปดาห์ และ งดเครื่องดื่มแอลกอฮอล์ ลดทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง";
            }
            else if (fbs >= 111)
            {
                interpretation.Result = "การใช้น้ำตาลในร่างกายบกพร่อง (Impaired fasting glucose)";
                interpretation.Suggestion =
                    "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลซ้ำอีก 3 เดือน และ งดเครื่องดื่มแอลกอฮอล์ ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง";
            }
            else if (fbs >= 101)
            {
                interpretation.Result = "การใช้น้ำตาลในร่างกายบกพร่อง (Impaired fasting glucose)";
                interpretation.Suggestion =
                    "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลซ้ำอีก 6 เดือน และ งดเครื่องดื่มแอลกอฮอล์ ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }

            return interpretation;
        }

        /// <summary>
        /// Each upper bound is exclusive and the tests run in ascending order, so the first bound
        /// the value is under wins. For example, 24.0 is not under 22.9 but is under 24.9, which
        /// gives the overweight result. A value under 18.5 sets a result with no suggestion.
        /// </summary>
        public static InterpretationModel BMI(double bmi)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "BMI",
                Topic = "ดัชนีมวลกาย BMI",
            };
            if (bmi < 18.5)
            {
                interpretation.Result = "น้ำหนักน้อยกว่ามาตรฐาน";
            }
            else if (bmi < 22.9)
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            else if (bmi < 24.9)
            {
                interpretation.Result = "น้ำหนักเกิน";
                interpretation.Suggestion = "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย";
            }
            else if (bmi < 29.9)
            {
                interpretation.Result = "อ้วนระดับที่ 1";
                interpretation.Suggestion = "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย";
            }
            else
            {
                interpretation.Result = "อ้วนระดับที่ 2";
                interpretation.Suggestion = "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย";
            }

            return interpretation;
        }

        /// <summary>
        /// Either pressure alone can raise the band, and the most severe band is tested first, so
        /// the highest qualifying band wins. For example, 125/92 passes neither of the first two
        /// tests, but dbp 92 &gt;= 90 selects the third. 130/79 is prehypertension on sbp alone.
        /// </summary>
        public static InterpretationModel BP(double sbp, double dbp)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "BP",
                Topic = "ความดันโลหิต",
            };

            if (sbp >= 180 || dbp >= 110)
            {
                interpretation.Result = "ความดันโลหิตสูงรุนแรง (Severe hypertension)";
                interpretation.Suggestion =
                    "ควรรีบปรึกษาแพทย์เพื่อรับการรักษาโดยด่วน และ ควรงดอาหารเค็ม งดสูบบุหรี่ งดเครื่องดื่มแอลกอฮอล์ พักผ่อนให้เพียงพอ";
            }
            else if (sbp >= 160 || dbp >= 100)
            {
                interpretation.Result = "ความดันโลหิตสูง";
                interpretation.Suggestion =
                    "ควรวัดความดันซ้ำอีก 1 สัปดาห์ หากยังมากกว่า 140/90 mmHg ควรปรึกษาแพทย์ และ ควรงดอาหารเค็ม งดสูบบุหรี่ งดเครื่องดื่มแอลกอฮอล์ พักผ่อนให้เพียงพอ";
            }
            else if(sbp >= 140 || dbp >= 90)
            {
                interpretation.Result = "ความดันโลหิตสูง";
                interpretation.Suggestion =
                    "ควรวัดความดันซ้ำอีก 2 สัปดาห์ หากยังมากกว่า 140/90 mmHg ควรปรึกษาแพทย์ และ ควรงดอาหารเค็ม งดสูบบุหรี่ งดเครื่องดื่มแอลกอฮอล์ พักผ่อนให้เพียงพอ";
            }
            else if(sbp >= 130 || dbp >= 80)
            {
                interpretation.Result = "ความดันโลหิตเริ่มสูง (Prehypertension)";
                interpretation.Suggestion =
                    "ควรงดอาหารเค็ม งดสูบบุหรี่ งดเครื่องดื่มแอลกอฮอล์ พักผ่อนให้เพียงพอ";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }

            return interpretation;
        }

        /// <summary>
        /// 200 and 240 are inclusive lower bounds; both abnormal bands share one result and differ
        /// only in the suggestion.
        /// </summary>
        public static InterpretationModel TotalCholesterol(double tc)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "TC",
                Topic = "ไขมันคอเลสเตอรอล",
            };

            if(tc >= 240)
            {
                interpretation.Result = "ไขมันคอเลสเตอรอลสูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรตรวจ LDL, HDL ซ้ำอีก 2 เดือน";
            }
            else if(tc >= 200)
            {
                interpretation.Result = "ไขมันคอเลสเตอรอลสูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            return interpretation;
        }

        /// <summary>
        /// Tested from 500 down: 150 is the first abnormal value, and 499.9 stays in the 200 band.
        /// </summary>
        public static InterpretationModel Triglyceride(double tg)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "TG",
                Topic = "กรดไขมันไตรกลีเซอไรด์",
            };

            if (tg >= 500)
            {
                interpretation.Result = "กรดไขมันไตรกลีเซอไรด์สูงมาก";
                interpretation.Suggestion =
                    "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย และควรรีบปรึกษาแพทย์เพื่อตรวจรักษาโดยด่วน";
            }
            else if (tg >= 200)
            {
                interpretation.Result = "กรดไขมันไตรกลีเซอไรด์สูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย และควรรีบปรึกษาแพทย์เพื่อตรวจรักษา";
            }
            else if (tg >= 150)
            {
                interpretation.Result = "กรดไขมันไตรกลีเซอไรด์สูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            return interpretation;
        }

        /// <summary>
        /// Tested from 190 down with inclusive bounds: 129.9 is normal, 130 starts the first
        /// abnormal band and 190 the most severe one.
        /// </summary>
        public static InterpretationModel LDL(double ldl)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "LDL",
                Topic = "ไขมันคอเลสเตอรอลชนิดแอลดีแอล",
            };

            if(ldl >= 190)
            {
                interpretation.Result = "ไขมันคอเลสเตอรอลชนิดแอลดีแอลสูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรปรึกษาแพทย์เพื่อรับการรักษา";
            }
            else if(ldl >= 160)
            {
                interpretation.Result = "ไขมันคอเลสเตอรอลชนิดแอลดีแอลสูง";
                interpretation.Suggestion =
                    "ไขมันคอเลสเตอรอลสูง ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรตรวจ LDL, HDL ซ้ำอีก 2 เดือน";
            }
            else if (ldl >= 130)
            {
                interpretation.Result = "ไขมันคอเลสเตอรอลชนิดแอลดีแอลสูง";
                interpretation.Suggestion =
                    "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย ";
            }
            else
            {
                interpretation.Result = "ปกติ";
                interpretation.IsNormal = true;
            }
            return interpretation;
        }       
        
        /// <summary>
        /// Low HDL is the abnormal side, so the test is &lt;=: a male at exactly 40 or a female at
        /// exactly 50 gets the low result. A gender other than Male or Female leaves Result unset.
        /// </summary>
        public static InterpretationModel HDL(double hdl, Gender gender)
        {
            var interpretation = new InterpretationModel()
            {
                Tag = "HDL",
                Topic = "ไขมันคอเลสเตอรอลชนิดแฮชดีแอล",
            };

            if(gender == Gender.Male)
            {
                if (hdl <= 40)
                {
                    interpretation.Result = "ไขมันคอเลสเตอรอลตัวที่ดีน้อย";
                    interpretation.Suggestion =
                        "ควรออกกำลังกายแบบแอโรบิก (aerobic exercise) เช่น วิ่ง ว่ายน้ำ เดินไกล ขี่จักรยาน วันละอย่างน้อย 30 นาที 5 วันต่อสัปดาห์";
                }
                else
                {
                    interpretation.Result = "ปกติ";
                    interpretation.IsNormal = true;
                }
            }
            else if(gender == Gender.Female)
            {
                if (hdl <= 50)
                {
                    interpretation.Result = "ไขมันคอเลสเตอรอลตัวที่ดีน้อย";
                    interpretation.Suggestion =
                        "ควรออกกำลังกายแบบแอโรบิก (aerobic exercise) เช่น วิ่ง ว่ายน้ำ เดินไกล ขี่จักรยาน วันละอย่างน้อย 30 นาที 5 วันต่อสัปดาห์";
                }
                else
                {
                    interpretation.Result = "ปกติ";
                    interpretation.IsNormal = true;
                }
            }
            return interpretation;
        }
    }
}
