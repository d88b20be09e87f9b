using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using Checkup.Core;

namespace Checkup.App.Ui;

/// <summary>
/// Буфер обмена, который другие процессы (чат, браузер) видят как текст.
/// </summary>
public static class ClipboardText
{
    /// <summary>
    /// Положить текст в буфер. Буфер кратковременно занят чужими программами,
    /// поэтому пробуем несколько раз с паузой. <c>false</c> — не удалось:
    /// буфер так и не освободился.
    /// </summary>
    public static bool TrySet(string text)
    {
        for (int attempt = 0; attempt < Attempts; attempt++)
            try
            {
                // With copy: true, the text stays on the clipboard after the app exits.
                Clipboard.SetDataObject(text, copy: true);
                return true;
            }
            catch (Exception ex) when (ex is COMException or ExternalException)
            {
                // Only the final failure is logged; earlier ones wait PauseMs. With 3 attempts,
                // that adds at most 2 × 60 ms of waiting.
                if (attempt == Attempts - 1) Log.Warn("Буфер обмена занят", ex);
                else Thread.Sleep(PauseMs);
            }
        return false;
    }

    private const int Attempts = 3, PauseMs = 60;
}
