/*
 * Extends the WPF ComboBox with three string dependency properties, Header, PlaceholderText and
 * UnderText, for its template to show around the box. Each one defaults to an empty string rather
 * than null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Usercontrols
{
    public class ComboBoxEx : ComboBox
    {
        /// <summary>
        /// Registration lets XAML bind, style and animate the value. The CLR wrappers only forward
        /// to GetValue and SetValue, and bindings set the value without calling them, so logic
        /// added inside a wrapper would be skipped.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string),
            typeof(ComboBoxEx), new PropertyMetadata(string.Empty));
        
        public string Header
        {
            get => (string) GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
        
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register("PlaceholderText", typeof(string),
            typeof(ComboBoxEx), new PropertyMetadata(string.Empty));
        
        public string PlaceholderText
        {
            get => (string) GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }
        
        
        public static readonly DependencyProperty UnderTextProperty = DependencyProperty.Register("UnderText", typeof(string),
            typeof(ComboBoxEx), new PropertyMetadata(string.Empty));
        
        public string UnderText
        {
            get => (string) GetValue(UnderTextProperty);
            set => SetValue(UnderTextProperty, value);
        }
    }

}
