using System;
using System.Globalization;
using System.Windows.Data;
using Checkup.Core.Helper;

namespace Checkup.Client.WPF.Converters
{
    /// <summary>
    /// Shows an enum value by its Thai description, e.g. as a group header of a list.
    /// </summary>
    public class EnumStringValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum enumValue
                ? EnumDescriptions.GetEnumValueName(enumValue.GetType(), System.Convert.ToInt32(enumValue))
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
