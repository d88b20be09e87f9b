/*
 * Maps a bool to a WPF Visibility, directly or inverted, using Collapsed so a hidden element takes
 * no layout space.
 */
using System.Windows;

namespace Checkup.Client.WPF.Helpers
{
    public static class ConversionHelper
    {
        public static Visibility BoolToVisiblity(bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }
        public static Visibility InvertedBoolToVisiblity(bool value)
        {
            return value ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
