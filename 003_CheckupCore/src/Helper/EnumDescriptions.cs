/*
 * Holds display labels for enum types, keyed by the enum's type name, and turns them into
 * label/value pairs for UI binding. A label is found either directly by numeric value or by
 * position in the list of pairs. GenerateEnumItems builds that list on the first request for a
 * type and caches it in _enumItems for later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core.Helper
{
    public static class EnumDescriptions
    {
        /// <summary>
        /// Labels are matched by position. GetEnumValueName uses the enum's numeric value as the
        /// array index, while GenerateEnumItems pairs labels with the enum values in ascending
        /// order. The two agree only when the values run 0, 1, 2 and so on.
        /// </summary>
        static Dictionary<string, string[]> _enumDecriptions = new Dictionary<string, string[]>()
        {
            { "LabStatus", new[] { "ที่ระบบรู้จัก", "ที่ระบบไม่รู้จัก", "ใส่เอง" } },
            { "Gender", new[] { "ชาย", "หญิง" } },
            { "VATestType", new[] { "ไม่สวมแว้น", "Pin-hole", "สามแว่น" } },
            { "VisitType", new[]
                {
                    "ตรวจก่อนเข้างาน",
                    "ตรวจก่อนจ้างงาน",
                    "ตรวจประจำปี",
                    "ตรวจตามความเสี่ยง",
                    "ตรวจยืนยันผล",
                    "ตรวจความพร้อมในการทำงาน",
                    "ตรวจเพื่อเปลี่ยนตำแหน่งงาน"
                }
            },
            { "Smoking", new[] { "ไม่เคย", "กำลังสูบ", "เลิกแล้ว" } },
            { "Drinking", new[] { "ไม่เคย", "นานๆ ครั้ง", "บ่อย", "เลิกแล้ว" } },
            { "LungFunctionTestResult", new[]
                {
                    "ปกติ",
                    "ปอดอุดกั้น (Obstruction)",
                    "ปอดจำกัดการขยายตัว (Restriction)",
                    "ปอดอุดกั้นร่วมกับจำกัดการขยายตัว (Mixed obstruction and restriction)",
                    "หลอดลมขนาดเล็กอุดกั้น (Small airway disease)",
                    "แปลผลไม่ได้"
                }
            },
            { "JobClassification", new[]
                {
                    "เสมียนและเจ้าหน้าที่",
                    "ผู้ตรวจสอบคุณภาพ",
                    "ผู้ควบคุมรถเครื่องมือและอุปกรณ์",
                    "คนคุมเครื่องจักร",
                    "นายช่างและผู้ชำนาญการเฉพาะด้าน",
                    "กรรมกร",
                    "ทั่วไป"
                }
            },
            { "VisualApparatus", new[] { "ไม่ใส่", "รูเข็ม", "แว่นตา", "คอนเท็คเลนส์" } },
            { "FusionImage", new[] { "2 จุด", "3 จุด", "4 จุด", "5 จุด", "มองไม่เห็น" } },
            { "IshiharaInterpretation", new[]
                {
                    "ปกติ",
                    "ตาบอดสี",
                    "ตาบอดสีแดง (Red Green Deficiency)",
                    "ตาบอดสีแดง (Mild Protanomaly)",
                    "ตาบอดสีแดง (Protanomaly)",
                    "ตาบอดสีเขียว (Mild Deuteranomaly)",
                    "ตาบอดสีเขียว (Deuteranomaly)",
                    "ตาบอดทุกสี (Total Color Blindness)",
                    "ไม่ได้ข้อสรุป",
                    "แกล้งทำ (ไม่สามารถอ่าน Demonstration Plate ได้)",
                    "อ่านแผ่นไม่เป็นไปในทางเดียวกัน"
                }
            }
        };

        /// <summary>
        /// An enum name missing from the table throws KeyNotFoundException, and a value past the
        /// end of its array throws IndexOutOfRangeException. For example, Gender value 1 returns
        /// the second label.
        /// </summary>
        public static string GetEnumValueName(Type enumType, int value) => _enumDecriptions[enumType.Name][value];
        public static string GetEnumValueName(Type enumType, byte value) => _enumDecriptions[enumType.Name][value];
        /// <summary>
        /// Unlike the overloads above, this one chooses the cast itself, because unboxing to byte
        /// or int must match the underlying type exactly.
        /// </summary>
        public static string GetEnumValueName<TEnum>(this TEnum value) => Enum.GetUnderlyingType(typeof(TEnum)) == typeof(byte)
                    ? _enumDecriptions[typeof(TEnum).Name][(byte)(object)value]
                    : _enumDecriptions[typeof(TEnum).Name][(int)(object)value];

        public static string[] GetEnumValueArray<TEnum>() where TEnum : Enum => _enumDecriptions[typeof(TEnum).Name];

        /// <summary>
        /// Caches one lazily built sequence per enum type name. The values are dynamic because each
        /// entry has a different EnumItem&lt;TEnum&gt; element type.
        /// </summary>
        static Dictionary<string, dynamic> _enumItems = new Dictionary<string, dynamic>();
        public static IEnumerable<EnumItem<TEnum>> GetEnumItemsForBinding<TEnum>() where TEnum : Enum
        {
            var key = typeof(TEnum).Name;
            // A cached entry is cast back to the typed sequence; a type's first call builds and
            // stores it instead.
            return _enumItems.TryGetValue(key, out var items)
                ? (IEnumerable<EnumItem<TEnum>>)items
                : GenerateEnumItems<TEnum>();
        }

        static IEnumerable<EnumItem<TEnum>> GenerateEnumItems<TEnum>()
        {
            var key = typeof(TEnum).Name;
            IEnumerable<EnumItem<TEnum>> items = null;

            if (Enum.GetUnderlyingType(typeof(TEnum)) == typeof(byte))
            {
                var values = Enum.GetValues(typeof(TEnum))
                    .Cast<byte>();

                // Zip stops at the shorter input, so extra labels or extra enum members are left
                // without a pair.
                items = _enumDecriptions[key]
                    .Zip(values, (name, enumVal) => new EnumItem<TEnum>()
                    {
                        Name = name,
                        Value = (TEnum)(object)enumVal
                    });
            }
            else
            {
                var values = Enum.GetValues(typeof(TEnum))
                    .Cast<int>();

                items = _enumDecriptions[key]
                    .Zip(values, (name, enumVal) => new EnumItem<TEnum>()
                    {
                        Name = name,
                        Value = (TEnum)(object)enumVal
                    });
            }

            // Add throws if the key already exists, so callers check the cache before calling this
            // method. The stored value is the lazy Zip query itself, so each enumeration creates
            // new EnumItem objects.
            _enumItems.Add(key, items);

            return items;
        }

        /// <summary>
        /// index is a position in the pair list, not an enum value. ToEnumItem passes the numeric
        /// value, which lines up only when values start at zero with no gaps. An index past the end
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static EnumItem<TEnum> GetEnumItemForBinding<TEnum>(int index) where TEnum : Enum
        {
            var key = typeof(TEnum).Name;
            return _enumItems.ContainsKey(key)
                ? (_enumItems[key] as IEnumerable<EnumItem<TEnum>>).ElementAt(index)
                : GenerateEnumItems<TEnum>().ElementAt(index);
        }
    }
}
