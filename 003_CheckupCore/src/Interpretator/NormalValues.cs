/*
 * Holds the reference ranges that NumericalInterpretator grades values against. The table is built
 * once, when the type is first touched. Each CheckupItem pairs a display name and an abbreviation
 * key with one or more NormalValue entries. Each NormalValue lists ValueRange objects written in
 * interval notation: "[" and "]" include the bound, "(" and ")" exclude it, and an empty side is
 * unbounded. The static constructor then indexes the items by abbreviation into All, and a range
 * string that fails to parse or a repeated abbreviation throws during type initialization.
 */
using System.Collections.Generic;
using ReactiveUI;
using System.Linq.Expressions;
using ReactiveUI.Fody.Helpers;
using System.Runtime.CompilerServices;

namespace Checkup.Core.Interpretator
{
    /// <summary>
    /// Most items carry a single NormalValue whose Gender defaults to Male | Female. Uric and HDL
    /// instead carry a Male entry followed by a Female entry, and NumericalInterpretator takes the
    /// first entry whose flags include the participant's gender. For example, a uric acid of 6.5 is
    /// normal for a male under (,7] but abnormal for a female under (6,). A gender value that
    /// neither entry's flags contain gets no interpretation at all.
    /// </summary>
    public static class NormalValues
    {
        /// <summary>
        /// Keyed by CheckupItem.Abbreviation with the default case-sensitive comparer, so lookups
        /// must use the exact text, such as the space in "Total Bilirubin" and the casing of
        /// "HbA1C". Only the static constructor fills it. Reading a missing abbreviation through
        /// the indexer throws KeyNotFoundException, which is the lookup NumericalInterpretator
        /// performs.
        /// </summary>
        public static Dictionary<string, CheckupItem> All;
        /// <summary>
        /// CheckValue keeps the last range that contains the value; every range list here is
        /// ascending and non-overlapping, so at most one range matches. For example, a platelet
        /// count of 400000 matches only [140000,400000] and is normal, while 400000.5 falls in
        /// (400000,600000). An eGFR of 59.9 lands in [30,60), stage 3. A value no range covers,
        /// such as an ALP under 15, yields a model with Result and Suggestion unset. Adjacent
        /// normal ranges such as TotalProtein [6,8) and [8,) give identical output.
        /// </summary>
        static CheckupItem[] _all = new[]
        {
            new CheckupItem("จำนวนเม็ดเลือดขาวทั้งหมด White blood cell count", 
                            "WBC",
                            new[]
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange(
                                        "(,4000)",
                                        false,
                                        "เม็ดเลือดขาวต่ำกว่าปกติเล็กน้อย",
                                        "อาจเกิดจากขณะตรวจมีการติดเชื้อไวรัส เช่น ไข้หวัด หรือได้รับเชื้อแบคทีเรียบางชนิดหรือจากยาบางชนิด ถ้ามีอาการผิดปกติควรพบแพทย์"
                                    ),
                                    new ValueRange(
                                        "[4000,10000)",
                                        true,
                                        "ปกติ",
                                        ""
                                    ),
                                    new ValueRange(
                                        "[10000,)",
                                        false,
                                        "เม็ดเลือดขาวมากกว่าปกติ",
                                        "อาจเกิดจากขณะตรวจเลือดมีการติดเชื้อ เช่น โรคติดเชื้อในระบบทางเดินหายใจ มีแผลอักเสบเป็นต้นหรืออาจเกิดจากความแปรปรวนในคนปกติได้  หากมีอาการผิดปกติควรพบแพทย์"
                                    )
                                })
                            }),
            new CheckupItem("เกล็ดเลือด Platelet", 
                            "Platelet",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange(
                                        "(,100000)",
                                        false,
                                        "เกล็ดเลือดต่ำกว่าปกติ",
                                        "ควรพบแพทย์เพื่อการตรวจหาสาเหตุและรักษา"),
                                    new ValueRange(
                                        "[100000,140000)",
                                        false,
                                        "เกล็ดเลือดต่ำกว่าปกติเล็กน้อย",
                                        "อาจมีความผิดปกติของการสร้างเกล็ดเลือดในไขกระดูก การทำลายเกล็ดเลือดมากเกินไป การใช้เกล็ดเลือดมากเกินไป การได้รับยาบางอย่าง ภาวะตับหรือม้ามผิดปกติหรือมีปริมาณน้ำในร่างกายมาก แนะนำตรวจความสมบูรณ์ของเลือดซ้ำ หากมีอาการเลือดออกผิดปกติ เช่น จุดเลือดออกตามตัว จ้ำเลือดตามตัว  มีเลือดออกตามไรฟัน ช่องปาก ถ่ายเป็นเลือดหรือถ่ายดำ ปัสสาวะเป็นเลือด เลือดออกง่ายหยุดยาก ให้รีบพบแพทย์"
                                    ),
                                    new ValueRange(
                                        "[140000,400000]",
                                        true,
                                        "ปกติ",
                                        ""
                                    ),
                                    new ValueRange(
                                        "(400000,600000)",
                                        false,
                                        "เกล็ดเลือดสูงกว่าปกติเล็กน้อย",
                                        "อาจเกิดจากการอักเสบติดเชื้อ ภาวะซีดจากการขาดธาตุเหล็กภาวะเม็ดเลือดแดงแตก โรคของไขกระดูก เนื้องอก หากมีอาการผิดปกติควรปรึกษาแพทย์ และควรตรวจความสมบูรณ์ของเม็ดเลือดซ้ำภายใน 6 เดือน"
                                    ),
                                    new ValueRange(
                                        "[600000,)",
                                        false,
                                        "เกล็ดเลือดสูงกว่าปกติ",
                                        "อาจเกิดจากการอักเสบติดเชื้อ ภาวะซีดจากการขาดธาตุเหล็กภาวะเม็ดเลือดแดงแตก โรคของไขกระดูก เนื้องอก ควรพบแพทย์เพื่อการตรวจสาเหตุและรักษา"
                                    )
                                })
                            }),
            new CheckupItem("จำนวนเม็ดเลือดขาวชนิดอีโอสิโนฟิล Eosinophil", 
                            "Eosinophil",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,7]", true, "ปกติ", ""),
                                    new ValueRange("(7,)", false, "เม็ดเลือดขาวอีโอสิโนฟิล สูง", "อาจเกิดจากการมีภาวะภูมิแพ้ หรือมีพยาธิ ถ้าเป็นภูมิแพ้ควรหลีกเลี่ยงสิ่งที่แพ้ พักผ่อนให้เพียงพอ ควรตรวจอุจจาระ และความสมบูรณ์ของเลือดเพิ่มเติม เพื่อวินิจฉัยแยกโรค")
                                })
                            }),
            new CheckupItem("การทำงานของตับ Total Protein", 
                            "TotalProtein",
                            new[] 
                            { 
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,6)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดจากการทำงานของตับเสื่อมสภาพเช่น ตับอักเสบ อาการตัวเหลือง ตาเหลือง ควรพบแพทย์เพื่อตรวจเพิ่มเติมและควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้งพริกแห้ง อาหารหมักดอง อาหารกระป๋อง"),
                                    new ValueRange("[6,8)", true, "ปกติ", ""),
                                    new ValueRange("[8,)", true, "ปกติ", ""),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Albumin", 
                            "Albumin",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,3.5)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดจากการทำงานของตับเสื่อมสภาพเช่น ตับอักเสบ อาการตัวเหลือง ตาเหลือง ควรพบแพทย์เพื่อตรวจเพิ่มเติมและควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้งพริกแห้ง อาหารหมักดอง อาหารกระป๋อง"),
                                    new ValueRange("[3.5,5)", true, "ปกติ", ""),
                                    new ValueRange("[5,)", true, "ปกติ", ""),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Globulin", 
                            "Globulin",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,2.5)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดจากการทำงานของตับเสื่อมสภาพเช่น ตับอักเสบ อาการตัวเหลือง ตาเหลือง ควรพบแพทย์เพื่อตรวจเพิ่มเติมและควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้งพริกแห้ง อาหารหมักดอง อาหารกระป๋อง"),
                                    new ValueRange("[2.5,3.5)", true, "ปกติ", ""),
                                    new ValueRange("[3.5,)", true, "ปกติ", ""),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Total Bilirubin", 
                            "Total Bilirubin",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,0.2)", true, "ปกติ", ""),
                                    new ValueRange("[0.2,1.2]", true, "ปกติ", ""),
                                    new ValueRange("(1.2,)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดจากโรคของตับหรือทางเดินน้ำดีผิดปกติ หากมีอาการตัวเหลือง ตาเหลือง ควรพบแพทย์เพื่อตรวจเพิ่มเติมและควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้งพริกแห้ง  อาหารหมักดอง อาหารกระป๋อง"),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Direct Bilirubin", 
                            "Direct Bilirubin",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,0.4]", true, "ปกติ", ""),
                                    new ValueRange("(0.4,)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดจากโรคของตับหรือทางเดินน้ำดีผิดปกติ หากมีอาการตัวเหลือง ตาเหลือง ควรพบแพทย์เพื่อตรวจเพิ่มเติมและควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้งพริกแห้ง  อาหารหมักดอง อาหารกระป๋อง"),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Alkaline phosphatase", 
                            "ALP",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("[15,112]", true, "ปกติ", ""),
                                    new ValueRange("(112,)", false, "การทำงานของตับ ผิดปกติ", "อาจเกิดเนื่องจากโรคของตับ ระบบน้ำดี หรือกระดูก ควรปรึกษาแพทย์และควรเลิกดื่มสุรา ไม่รับประทานอาหารสุกๆดิบๆ ถั่วแห้ง พริกแห้ง อาหารหมักดอง อาหารกระป๋อง ไส้กรอก แหนม เป็นต้น"),
                                }),
                            }),
            new CheckupItem("การทำงานของตับ Gamma-glutamyltransferase", 
                            "GGT",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,50]", true, "ปกติ", ""),
                                    new ValueRange("(50,)", false, "การทำงานของตับ ผิดปกติ", "พบได้ในบุคคลที่ดื่มเครื่องดื่มแอลกอฮอล์  โรคพิษสุราเรื้อรัง หรือรับประทานยาบางชนิด นอกจากนี้อาจพบได้ในบุคคลที่เป็นโรคไขมันพอกตับ  ควรเลิกดื่มเครื่องดื่มแอลกอฮอล์ และควรตรวจการทำงานของตับซ้ำอีก 3 เดือน ถ้ามีอาการตัวเหลือง ตาเหลือง ปัสสาวะสีเข้มมาก ควรพบแพทย์"),
                                }),
                            }),
            new CheckupItem("การทำงานของไต BUN", 
                            "BUN",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,20]", true, "ปกติ", ""),
                                    new ValueRange("(20,)", false, "สารยูเรียไนโตรเจนมากกว่าปกติ", "ควรลดการรับประทานเนื้อสัตว์ เลิกดื่มสุรา เลิกสูบบุหรี่"),
                                }),
                            }),
            new CheckupItem("การทำงานของไต Creatinine", 
                            "Cr",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,1.2)", true, "ปกติ", ""),
                                    new ValueRange("[1.2,)", false, "การทำงานของไตบกพร่อง", "อาจเกิดจากเป็นโรคเรื้อรัง ได้แก่ เบาหวาน ความดันโลหิตสูงหรือเป็นผลจากยา ควรลดทานเค็ม ยาแก้ปวด ยาชุด เลิกสูบบุหรี่ เลิกดื่มสุรา ควรปรึกษาแพทย์และตรวจการทำงานของไตซ้ำอีก 2 สัปดาห์"),
                                }),
                            }),
            new CheckupItem("การทำงานของไต eGFR", 
                            "eGFR",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,15)", false, "อัตราการกรองของไตลดลงมาก (GFR stage 5)", "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุโดยด่วน"),
                                    new ValueRange("[15,30)", false, "อัตราการกรองของไตลดลงมาก (GFR stage 4)", "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุโดยด่วน"),
                                    new ValueRange("[30,60)", false, "อัตราการกรองของไตลดลง (GFR stage 3)", "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุ และควรลดทานเค็ม"),
                                    new ValueRange("[60,90)", false, "อัตราการกรองของไตลดลงเล็กน้อย (GFR stage 2)", "ควรปรึกษาอายุรแพทย์เพื่อตรวจหาสาเหตุ และควรลดทานเค็ม"),
                                    new ValueRange("[90,)", true, "ปกติ", ""),
                                }),
                            }),
            new CheckupItem("ฮีโมโกลบินเอวันซี HbA1C", 
                            "HbA1C",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,5.7)", true, "ปกติ", ""),
                                    new ValueRange("[5.7,6.5)", false, "ภาวะเสี่ยงต่อเบาหวาน (Prediabetes)", "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลสะสม (HbA1C) ซ้ำอีก 3 เดือน ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง"),
                                    new ValueRange("[6.5,)", false, "โรคเบาหวาน", "ควรปรึกษาแพทย์เพื่อตรวจรักษา ควรลดทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง"),
                                }),
                            }),
            new CheckupItem("น้ำตาลในเลือดหลังงดอาหาร FBS", 
                            "FBS",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,100]", true, "ปกติ", ""),
                                    new ValueRange("(100,110)", false, "การใช้น้ำตาลในร่างกายบกพร่อง (Impaired fasting glucose)", "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลซ้ำอีก 6 เดือน และ งดเครื่องดื่มแอลกอฮอล์ ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง"),
                                    new ValueRange("[110,126)", false, "การใช้น้ำตาลในร่างกายบกพร่อง (Impaired fasting glucose)", "ควรปรึกษาแพทย์และตรวจระดับน้ำตาลซ้ำอีก 3 เดือน และ งดเครื่องดื่มแอลกอฮอล์ ควรลดการรับประทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง"),
                                    new ValueRange("[126,)", false, "โรคเบาหวาน", "ควรปรึกษาแพทย์เพื่อรักษาและตรวจระดับน้ำตาลซ้ำอีก 2 สัปดาห์ และ งดเครื่องดื่มแอลกอฮอล์ ลดทานหวาน ขนมหวาน ผลไม้ อาหารพวกแป้ง"),
                                }),
                            }),
            new CheckupItem("กรดยูริค UricAcid", 
                            "Uric",
                            new[]
                            {
                                new NormalValue(CheckupGender.Male, new[]
                                {
                                    new ValueRange("(,7]", true, "ปกติ", ""),
                                    new ValueRange("(7,)", false, "กรดยูริคในเลือดสูง", "ควรลดลดอาหารที่มีโปรตีนสูง เครื่องในสัตว์ เนื้อสัตว์ต่างๆ ไข่ปลา กะปิ หอยเชลล์ ถั่วเมล็ดแห้ง และผักบางชนิดเช่น หน่อไม้ฝรั่ง ผักขม ชะอม กระถิน ดอกกระหล่ำ ควรรับประทานอาหารมังสวิรัติ เลิกเครื่องดื่มที่มีแอลกอฮอล์ และออกกำลังกายสม่ำเสมอ  หากมีอาการปวด บวม ตามข้อควรพบแพทย์"),
                                }),
                                new NormalValue(CheckupGender.Female, new[]
                                {
                                    new ValueRange("(,6]", true, "ปกติ", ""),
                                    new ValueRange("(6,)", false, "กรดยูริคในเลือดสูง", "ควรลดลดอาหารที่มีโปรตีนสูง เครื่องในสัตว์ เนื้อสัตว์ต่างๆ ไข่ปลา กะปิ หอยเชลล์ ถั่วเมล็ดแห้ง และผักบางชนิดเช่น หน่อไม้ฝรั่ง ผักขม ชะอม กระถิน ดอกกระหล่ำ ควรรับประทานอาหารมังสวิรัติ เลิกเครื่องดื่มที่มีแอลกอฮอล์ และออกกำลังกายสม่ำเสมอ  หากมีอาการปวด บวม ตามข้อควรพบแพทย์"),
                                })
                            }),
            new CheckupItem("ดัชนีมวลกาย BMI", 
                            "BMI",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,18.5)", false, "น้ำหนักน้อยกว่ามาตรฐาน", ""),
                                    new ValueRange("[18.5,23)", true, "ปกติ", ""),
                                    new ValueRange("[23,25)", false, "น้ำหนักเกิน", "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย"),
                                    new ValueRange("[25,30)", false, "อ้วนระดับที่ 1", "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย"),
                                    new ValueRange("[30,)", false, "อ้วนระดับที่ 2", "ควรควบคุุมปริมาณอาหารให้น้อยลง และออกกำลังกาย")
                                })
                            }),
            new CheckupItem("กรดไขมันไตรกลีเซอไรด์", 
                            "TG",
                            new[] 
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,150)", true, "ปกติ", ""),
                                    new ValueRange("[150,200)", false, "กรดไขมันไตรกลีเซอไรด์สูง", "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย"),
                                    new ValueRange("[200,500)", false, "กรดไขมันไตรกลีเซอไรด์สูง", "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย และควรรีบปรึกษาแพทย์เพื่อตรวจรักษา"),
                                    new ValueRange("[500,)", false, "กรดไขมันไตรกลีเซอไรด์ สูงมาก", "ควรลดการรับประทานอาหารประเภทแป้งและน้ำตาล อาหารหวานจัด น้ำอัดลม ไขมันสัตว์ ควรออกกำลังกาย และควรรีบปรึกษาแพทย์เพื่อตรวจรักษาโดยด่วน"),
                                })
                            }),
            new CheckupItem("ไขมันคอเลสเตอรอลรวม", 
                            "TC",
                            new[]
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,200)", true, "ปกติ", ""),
                                    new ValueRange("[200,240)", false, "ไขมันคอเลสเตอรอลสูง", "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย"),
                                    new ValueRange("[240,)", false, "ไขมันคอเลสเตอรอลสูง", "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรตรวจ LDL, HDL ซ้ำอีก 2 เดือน"),
                                })
                            }),
            new CheckupItem("ไขมันคอเลสเตอรอลชนิดแอลดีแอล", 
                            "LDL",
                            new[]
                            {
                                new NormalValue(new[]
                                {
                                    new ValueRange("(,130)", true, "ปกติ", ""),
                                    new ValueRange("[130,160)", false, "ไขมันคอเลสเตอรอลชนิดแอลดีแอล สูง", "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย"),
                                    new ValueRange("[160,190)", false, "ไขมันคอเลสเตอรอลชนิดแอลดีแอล สูง", "ไขมันคอเลสเตอรอลสูง ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรตรวจ LDL, HDL ซ้ำอีก 2 เดือน"),
                                    new ValueRange("[190,)", false, "ไขมันคอเลสเตอรอลชนิดแอลดีแอล สูงมาก", "ควรลดการรับประทานไขมันสัตว์ เครื่องใน หนังสัตว์ ปลาหมึก หอย และควรปรึกษาแพทย์เพื่อรับการรักษา"),
                                })
                            }),
            new CheckupItem("ไขมันคอเลสเตอรอลชนิดแฮชดีแอล", 
                            "HDL",
                            new[]
                            {
                                new NormalValue(CheckupGender.Male, new[]
                                {
                                    new ValueRange("(,40]", false, "ไขมันคอเลสเตอรอลชนิดแฮชดีแอล น้อย", "ควรออกกำลังกายแบบแอโรบิก (aerobic exercise) เช่น วิ่ง ว่ายน้ำ เดินไกล ขี่จักรยาน วันละอย่างน้อย 30 นาที 5 วันต่อสัปดาห์"),
                                    new ValueRange("(40,)", true, "ปกติ", ""),
                                }),
                                new NormalValue(CheckupGender.Female, new[]
                                {
                                    new ValueRange("(,50]", false, "ไขมันคอเลสเตอรอลชนิดแฮชดีแอล น้อย", "ควรออกกำลังกายแบบแอโรบิก (aerobic exercise) เช่น วิ่ง ว่ายน้ำ เดินไกล ขี่จักรยาน วันละอย่างน้อย 30 นาที 5 วันต่อสัปดาห์"),
                                    new ValueRange("(50,)", true, "ปกติ", ""),
                                })
                            }),
        };

        /// <summary>
        /// C# runs the _all field initializer before this body, so every CheckupItem and ValueRange
        /// already exists and any range parse error has already thrown. An exception at either
        /// stage surfaces as TypeInitializationException, and the type stays unusable for the rest
        /// of the process.
        /// </summary>
        static NormalValues()
        {
            // Because each key is taken from the item's own Abbreviation, the dictionary key and
            // CheckupItem.Abbreviation cannot differ.
            All = new Dictionary<string, CheckupItem>();

            // Each item is added exactly once; the array order has no effect on lookups by key.
            foreach (var i in _all)
            {
                // Add throws ArgumentException on a repeated abbreviation instead of replacing the
                // earlier item, and here that becomes a TypeInitializationException.
                All.Add(i.Abbreviation, i);
            }
        }
    }
}
