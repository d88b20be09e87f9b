using System.Diagnostics;

namespace Checkup.Client.WPF.Helpers
{
    public static class WindowsHelper
    {
        /// <summary>
        /// Opens the address in the user's default browser.
        /// </summary>
        public static void OpenBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
