using System.Windows;
using System.Windows.Controls;

namespace Checkup.Client.WPF.Usercontrols
{
    /// <summary>
    /// A text box that adds placeholder and helper text for the control template to show.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register("PlaceholderText", typeof(string),
            typeof(TextBoxEx), new PropertyMetadata(string.Empty));

        public string PlaceholderText
        {
            get => (string) GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        /// <summary>
        /// UnderText holds the helper text meant to appear below the box, such as a conflicting
        /// value.
        /// </summary>
        public static readonly DependencyProperty UnderTextProperty = DependencyProperty.Register("UnderText", typeof(string),
            typeof(TextBoxEx), new PropertyMetadata(string.Empty));

        public string UnderText
        {
            get => (string) GetValue(UnderTextProperty);
            set => SetValue(UnderTextProperty, value);
        }
    }
}
