/*
 * Reads Windows activation through the licensing API and antivirus products through Security
 * Center WMI, logging each outcome; null means the answer is unknown.
 */
using System.Management;
using System.Runtime.InteropServices;
using Checkup.Core;

namespace Checkup.Hardware;

public static class SecurityReader
{
    private static readonly Guid WindowsAppId = new("55c92734-d682-4d71-983e-d6ec3f16059f");

    /// <summary>null — не удалось определить.</summary>
    public static bool? IsActivated()
    {
        try
        {
            // Copied to a local because a static readonly field cannot be passed by ref.
            var id = WindowsAppId;

            var hr = SLIsGenuineLocal(ref id, out var state, IntPtr.Zero);
            Log.Info($"Активация Windows: код {hr:X8}, состояние {state} " +
                     "(0 — активирована, 1 — нет лицензии, 2 — испорчена, 3 — не проверить)");

            // A nonzero HRESULT means the call failed, so the out state is not trusted.
            if (hr != 0) return null;
            // States beyond 0–2, such as 3, give null just like a failed call.
            return state switch
            {
                0 => true,
                1 or 2 => false,
                _ => null,
            };
        }
        catch (Exception ex) when (ex is DllNotFoundException or EntryPointNotFoundException)
        {
            // Only a missing DLL or entry point is caught; other exceptions reach the caller.
            Log.Warn("Активация Windows: не читается", ex);
            return null;
        }
    }

    public static IReadOnlyList<AntivirusInfo>? Antivirus()
    {
        try
        {
            // An empty list means Security Center reported no product; null, below, means it did
            // not answer.
            var list = Wmi.Query("SELECT displayName, productState FROM AntiVirusProduct",
                                 @"root\SecurityCenter2")
                          .Select(a => new AntivirusInfo(Wmi.Str(a, "displayName") ?? "?",
                                                        AntivirusState.IsEnabled(Wmi.Num(a, "productState"))))
                          .ToList();

            Log.Info("Антивирусы: " + (list.Count == 0 ? "нет"
                        : string.Join(", ", list.Select(a => a.Name + (a.Enabled ? " включён" : " выключен")))));
            return list;
        }
        catch (ManagementException ex)
        {
            Log.Warn("Антивирусы: Центр безопасности не ответил", ex);
            return null;
        }
    }

    [DllImport("slwga.dll", EntryPoint = "SLIsGenuineLocal")]
    private static extern int SLIsGenuineLocal(ref Guid appId, out int genuineState, nint uiOptions);
}
