/*
 * Three one-way value converters for bindings, mapping null or a bool to Visibility or to a
 * negated bool; ConvertBack throws, so two-way bindings through them fail.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Checkup.App.Ui;

public sealed class NullToVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Any non-null value, including false or an empty string, shows the element.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is null ? Visibility.Collapsed : Visibility.Visible;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public sealed class InverseBoolToVisibilityConverter : IValueConverter
{
    /// <summary>
    /// Only a boxed true collapses; false, null or any other type stays Visible.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is true ? Visibility.Collapsed : Visibility.Visible;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public sealed class InverseBoolConverter : IValueConverter
{
    /// <summary>
    /// Null or a non-bool value yields true.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is not true;
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
