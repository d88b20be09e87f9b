/*
 * Button that carries a symbol string, its size and a layout orientation as dependency properties
 * for templates and bindings to read; the class defines no drawing or event logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Usercontrols.Buttons
{
    public class SymbolButton : Button
    {
        /// <summary>
        /// Defaults to an empty string so an unset symbol is blank, not null.
        /// </summary>
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(string), typeof(SymbolButton),
            new PropertyMetadata(string.Empty));

        /// <summary>
        /// Unset size is 24; the literal must be a double because a metadata default has to match
        /// the registered property type exactly.
        /// </summary>
        public static readonly DependencyProperty SymbolSizeProperty = DependencyProperty.Register("SymbolSize", typeof(double), typeof(SymbolButton),
            new PropertyMetadata(24d));

        /// <summary>
        /// Buttons that leave Orientation unset use Vertical.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(SymbolButton),
            new PropertyMetadata(Orientation.Vertical));

        public string Symbol
        {
            get => (string)GetValue(SymbolProperty);
            set => SetValue(SymbolProperty, value);
        }

        public double SymbolSize
        {
            get => (double)GetValue(SymbolSizeProperty);
            set => SetValue(SymbolSizeProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }
    }
}
