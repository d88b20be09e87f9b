/*
 * Lets XAML describe a Grid's rows and columns as one comma-separated string through the attached
 * Rows and Columns properties. Setting either property runs its change callback, which clears the
 * matching definition collection and rebuilds it entry by entry with the shared Matcher regex. The
 * row and column callbacks apply the same parsing to heights and widths. Only Grid targets are
 * affected, and a null, empty or whitespace string leaves the existing definitions in place.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Helpers
{
    public static class GridEasy
    {
        /// <summary>
        /// Matches a leading size token (a number with optional trailing stars, or a lone star)
        /// and, anywhere in the entry, minN, maxN and xN tokens, ignoring case; each token is its
        /// own Match, so "2*min50x3" yields three matches.
        /// </summary>
        private static readonly Regex Matcher = new Regex(@"^(?<value>[\d.]+\**|\*)|((?>min(?<min>[\d.]+))|(?>max(?<max>[\d.]+))|(?>x(?<multiplier>\d+)))",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Rows defaults to empty, so the callback changes nothing until a non-blank string is set.
        /// </summary>
        public static readonly DependencyProperty RowsProperty = DependencyProperty.RegisterAttached("Rows", typeof(string), typeof(GridEasy), new PropertyMetadata(string.Empty, RowCountChanged));

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.RegisterAttached("Columns", typeof(string), typeof(GridEasy), new PropertyMetadata(string.Empty, ColumnCountChanged));

        public static string GetRows(DependencyObject obj)
        {
            return (string)obj.GetValue(RowsProperty);
        }

        public static void SetRows(DependencyObject obj, string value)
        {
            obj.SetValue(RowsProperty, value);
        }

        /// <summary>
        /// Definitions are cleared before rebuilding, so a new string replaces the earlier rows
        /// instead of adding to them.
        /// </summary>
        public static void RowCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is Grid grid && !string.IsNullOrWhiteSpace(e.NewValue as string))
            {
                // Entries are split on commas and not trimmed, so in "Auto, 2*" the leading space
                // stops the ^-anchored size token from matching and " 2*" becomes an Auto row.
                string[] rows = (e.NewValue as string).Split(',');
                grid.RowDefinitions.Clear();
                foreach (string v in rows)
                {
                    MatchCollection matches = Matcher.Matches(v);
                    // An entry with no tokens at all, such as "Auto" or the empty text after a
                    // trailing comma, becomes one Auto row.
                    if (matches.Count == 0)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        continue;
                    }

                    // Defaults are size 1, no minimum, no maximum, one copy, and Auto until a size
                    // token is seen, so "min50" alone gives an Auto row with MinHeight 50.
                    double size = 1;
                    double min = 0;
                    double max = double.PositiveInfinity;
                    double multiplier = 1;
                    bool isStar = false;
                    bool isAuto = true;
                    foreach (Match m in matches)
                    {
                        if (m.Groups["value"].Success)
                        {
                            isAuto = false;
                            string strippedValue;
                            // A trailing star makes the size proportional, with the number before
                            // the stars as the weight; "2**" still gives 2*, and a bare "*" strips
                            // to empty and falls back to weight 1.
                            if (m.Groups["value"].Value.Contains('*', StringComparison.InvariantCulture))
                            {
                                strippedValue = m.Groups["value"].Value.TrimEnd('*');
                                isStar = true;
                            }
                            else strippedValue = m.Groups["value"].Value;

                            // Parsing allows only digits and a decimal point in the invariant
                            // culture, so "1.5" works under any locale, while a token such as
                            // "1.2.3" throws FormatException.
                            size = string.IsNullOrWhiteSpace(strippedValue) ? 1 : double.Parse(strippedValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        }
                        if (m.Groups["min"].Success) min = double.Parse(m.Groups["min"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        if (m.Groups["max"].Success) max = double.Parse(m.Groups["max"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        // The multiplier takes digits only and repeats the finished definition:
                        // "*x3" adds three 1* rows, and "x0" adds none.
                        if (m.Groups["multiplier"].Success) multiplier = m.Groups["multiplier"].Success ? double.Parse(m.Groups["multiplier"].Value, CultureInfo.InvariantCulture) : 1;
                    }
                    // Each repeated row gets the same size, min and max, and the pixel limits
                    // apply whether the height is Auto, star or pixel.
                    for (int i = 1; i <= multiplier; i++)
                    {
                        var def = new RowDefinition
                        {
                            Height = isAuto ? GridLength.Auto : new GridLength(size, isStar ? GridUnitType.Star : GridUnitType.Pixel),
                            MinHeight = min,
                            MaxHeight = max
                        };
                        grid.RowDefinitions.Add(def);
                    }
                }
            }
        }

        public static string GetColumns(DependencyObject obj)
        {
            return (string)obj.GetValue(ColumnsProperty);
        }

        public static void SetColumns(DependencyObject obj, string value)
        {
            obj.SetValue(ColumnsProperty, value);
        }

        /// <summary>
        /// Uses the same parsing as RowCountChanged but builds ColumnDefinitions with Width,
        /// MinWidth and MaxWidth.
        /// </summary>
        public static void ColumnCountChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is Grid grid && !string.IsNullOrWhiteSpace(e.NewValue as string))
            {
                string[] cols = (e.NewValue as string).Split(',');
                grid.ColumnDefinitions.Clear();
                foreach (string v in cols)
                {
                    MatchCollection matches = Matcher.Matches(v);
                    if (matches.Count == 0)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                        continue;
                    }

                    double size = 1;
                    double min = 0;
                    double max = double.PositiveInfinity;
                    double multiplier = 1;
                    bool isStar = false;
                    bool isAuto = true;
                    foreach (Match m in matches)
                    {
                        if (m.Groups["value"].Success)
                        {
                            isAuto = false;
                            string strippedValue;
                            if (m.Groups["value"].Value.Contains('*', StringComparison.InvariantCulture))
                            {
                                strippedValue = m.Groups["value"].Value.TrimEnd('*');
                                isStar = true;
                            }
                            else strippedValue = m.Groups["value"].Value;

                            size = string.IsNullOrWhiteSpace(strippedValue) ? 1 : double.Parse(strippedValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        }
                        if (m.Groups["min"].Success) min = double.Parse(m.Groups["min"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        if (m.Groups["max"].Success) max = double.Parse(m.Groups["max"].Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
                        if (m.Groups["multiplier"].Success) multiplier = m.Groups["multiplier"].Success ? double.Parse(m.Groups["multiplier"].Value, CultureInfo.InvariantCulture) : 1;
                    }
                    for (int i = 1; i <= multiplier; i++)
                    {
                        var def = new ColumnDefinition
                        {
                            Width = isAuto ? GridLength.Auto : new GridLength(size, isStar ? GridUnitType.Star : GridUnitType.Pixel),
                            MinWidth = min,
                            MaxWidth = max
                        };
                        grid.ColumnDefinitions.Add(def);
                    }
                }
            }
        }
    }
}
