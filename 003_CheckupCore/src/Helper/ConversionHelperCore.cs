/*
 * Converts between raw values and display text. Number parsing is lenient and falls back to zero,
 * dates and percentages use fixed formats, and enum conversions call EnumDescriptions. For enums,
 * it passes the numeric value as a byte or an int, depending on the enum's underlying type.
 */
using System;

namespace Checkup.Core.Helper
{
    public static class ConversionHelperCore
    {
        public static string ToString<T>(T arg) => arg.ToString();

        /// <summary>
        /// Returns 0 for null, empty or unparseable text, so a real 0 and bad input look the same.
        /// Parsing follows the current culture, as does the date formatting below.
        /// </summary>
        public static double IgnoreNonDouble(string text)
        {
            return double.TryParse(text, out double value) ? value : 0;
        }

        public static int IgnoreNonInt(string text)
        {
            return int.TryParse(text, out int value) ? value : 0;
        }

        public static string ToDate(this DateTime dateTime) => dateTime.ToString("dd MMM yyyy");

        /// <summary>
        /// Truncates toward zero, so 3.9 gives "3" and -3.9 gives "-3".
        /// </summary>
        public static string TruncateYear(double number) => Math.Truncate(number).ToString();

        public static string ToDateTime(this DateTime dateTime) => dateTime.ToString("dd MMM yyyy HH:mm:ss");

        /// <summary>
        /// Unboxing must match the underlying type exactly, so byte-backed enums are cast to byte
        /// and every other enum is cast to int.
        /// </summary>
        public static string GetEnumDescription<TEnum>(this TEnum value) where TEnum : Enum
        {
            if (value == null)
            {
                return "ไม่ได้เลือก";
            }
            else if (Enum.GetUnderlyingType(typeof(TEnum)) == typeof(byte))
                return EnumDescriptions.GetEnumValueName(typeof(TEnum), (byte)(object)value);
            else
                return EnumDescriptions.GetEnumValueName(typeof(TEnum), (int)(object)value);
        }

        /// <summary>
        /// A null selection yields default(TEnum), usually the zero value. A non-null argument must
        /// be an EnumItem&lt;TEnum&gt;, or the cast throws InvalidCastException.
        /// </summary>
        public static TEnum ToEnum<TEnum>(object selectedItem) =>
            selectedItem == null ? default(TEnum) : ((EnumItem<TEnum>)selectedItem).Value;

        public static EnumItem<TEnum> ToEnumItem<TEnum>(TEnum selectedEnumValue) where TEnum : Enum
        {
            if (selectedEnumValue == null)
            {
                return new EnumItem<TEnum>();
            }
            else if (Enum.GetUnderlyingType(typeof(TEnum)) == typeof(byte))
                return EnumDescriptions.GetEnumItemForBinding<TEnum>((byte)(object)selectedEnumValue);
            else
                return EnumDescriptions.GetEnumItemForBinding<TEnum>((int)(object)selectedEnumValue);
        }

        /// <summary>
        /// Scales by 100 and rounds to two decimals, so 0.5 gives "50". ToPercentage below does the
        /// same and appends " %".
        /// </summary>
        public static string ToPercentageWithoutSymbol(double ratio) =>
            string.Format("{0}", Math.Round(ratio * 100, 2));

        public static string ToPercentage(double ratio) =>
            string.Format("{0} %", Math.Round(ratio * 100, 2));
    }
}
