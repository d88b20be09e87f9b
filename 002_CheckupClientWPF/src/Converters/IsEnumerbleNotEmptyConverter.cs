/*
 * Turns an Int32 count into a bool for bindings that target bool, giving true when the count is
 * above zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Checkup.Client.WPF.Converters
{
    public class IsEnumerbleNotEmptyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other target type or value, including null, throws ArgumentException instead of
            // passing through; a count of 0 or a negative count gives false.
            if (targetType == typeof(bool) && value is int count)
            {
                return count > 0;
            }
            throw new ArgumentException("value : Only Int32 type is supported");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
