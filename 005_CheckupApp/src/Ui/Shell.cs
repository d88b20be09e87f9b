using System.ComponentModel;
using System.Diagnostics;
using Checkup.Core;

namespace Checkup.App.Ui;

/// <summary>Открыть ссылку в браузере или папку в проводнике.</summary>
public static class Shell
{
    public static void OpenLink(string url) => Open(url);

    public static void OpenFolder(string folder) => Open(folder);

    /// <summary>Через оболочку Windows: ссылку она отдаёт браузеру, папку — проводнику.</summary>
    private static void Open(string target)
    {
        try { Process.Start(new ProcessStartInfo(target) { UseShellExecute = true })?.Dispose(); }
        catch (Exception ex) when (ex is Win32Exception or InvalidOperationException)
        {
            Log.Warn("Не открылось: " + target, ex);
        }
    }
}
