/*
 * Formats a DateTime for display when a binding targets a string, with the converter parameter
 * choosing the format. Other target types and values pass through unchanged, and converting back
 * is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Checkup.Client.WPF.Converters
{
    public class DateTimeBindingConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == typeof(string) && value is DateTime dateTimeValue)
            {
                // Parameter "Date" gives the long date pattern, "DateTime" gives the full date
                // with short time, and any other string gives the default format, all in the
                // current culture. A missing or non-string parameter throws ArgumentException.
                return parameter is string stringParameter
                    ? stringParameter switch
                    {
                        "Date" => dateTimeValue.ToString("D"),
                        "DateTime" => dateTimeValue.ToString("f"),
                        _ => dateTimeValue.ToString()
                    }
                    : throw new ArgumentException("value : Only DateTime type is supported");
            }
            
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
