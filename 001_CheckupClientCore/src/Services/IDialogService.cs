/*
 * Contract for a yes/no prompt with message and caption, answering with a bool.
 */
namespace Checkup.Client.Core.Services
{
    public interface IDialogService
    {
        bool  ShowYesNoDialog(string messageBoxText, string caption);
    }
}
