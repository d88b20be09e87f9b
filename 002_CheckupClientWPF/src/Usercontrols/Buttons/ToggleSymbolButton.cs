/*
 * SymbolButton with an IsOn flag, defaulting to false, for showing an on/off state.
 */
using System.Windows;

namespace Checkup.Client.WPF.Usercontrols.Buttons
{
    public class ToggleSymbolButton : SymbolButton
    {
        /// <summary>
        /// Clicking does not change IsOn here; it changes only when set directly or through a
        /// binding.
        /// </summary>
        public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register("IsOn", typeof(bool), typeof(ToggleSymbolButton),
            new PropertyMetadata(false));

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }
    }
}
