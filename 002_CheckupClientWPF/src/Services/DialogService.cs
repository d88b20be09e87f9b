/*
 * Shows a modal Yes/No message box with a warning icon and reports whether the user chose Yes.
 */
using Checkup.Client.Core.Services;
using System.Windows;

namespace Checkup.Client.WPF.Services
{
    public class DialogService : IDialogService
    {
        public bool ShowYesNoDialog(string messageBoxText, string caption)
        {
            var button = MessageBoxButton.YesNo;
            var icon = MessageBoxImage.Warning;
            switch (MessageBox.Show(messageBoxText, caption, button, icon))
            {
                case MessageBoxResult.Yes:
                    return true;

                case MessageBoxResult.No:
                    return false;

                // Any other result is treated the same as No, so the caller gets true only for
                // Yes.
                default:
                    return false;
            }
        }
    }
}
