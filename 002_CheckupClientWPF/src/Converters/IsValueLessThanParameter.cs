/*
 * Compares a bound double against an integer threshold passed as the converter parameter, giving
 * true only when the value is strictly below it.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Checkup.Client.WPF.Converters
{
    public class IsValueLessThanParameter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double; any other value throws InvalidCastException.
            double val = (double)value;
            if (parameter is int p)
            {
                return val < p ? true : false;
            }

            // A string parameter is parsed as an int, so value 4.5 with "5" gives true; an
            // unparsable or null parameter gives false.
            return int.TryParse((string)parameter, out p) && val < p ? true : false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
