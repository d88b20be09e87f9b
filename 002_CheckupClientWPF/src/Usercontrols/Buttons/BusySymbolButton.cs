/*
 * Adds busy-state settings to SymbolButton: a flag plus an alternative symbol and text. The class
 * only stores these values as dependency properties so they can be bound and styled; it does not
 * switch the displayed symbol or text itself.
 */
using System.Windows;

namespace Checkup.Client.WPF.Usercontrols.Buttons
{
    public class BusySymbolButton : SymbolButton
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(BusySymbolButton),
            new PropertyMetadata(false));

        /// <summary>
        /// Both strings default to empty rather than null, so an unset busy symbol or text binds as
        /// blank.
        /// </summary>
        public static readonly DependencyProperty BusySymbolProperty = DependencyProperty.Register("BusySymbol", typeof(string), typeof(BusySymbolButton),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty BusyTextProperty = DependencyProperty.Register("BusyText", typeof(string), typeof(BusySymbolButton),
            new PropertyMetadata(string.Empty));

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public string BusySymbol
        {
            get => (string)GetValue(BusySymbolProperty);
            set => SetValue(BusySymbolProperty, value);
        }

        public string BusyText
        {
            get => (string)GetValue(BusyTextProperty);
            set => SetValue(BusyTextProperty, value);
        }
    }
}
