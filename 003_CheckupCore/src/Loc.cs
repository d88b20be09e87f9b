using System.Globalization;
using System.Resources;

namespace Checkup.Core;

/// <summary>
/// Строки интерфейса по ключам. Культура форматирования — <see cref="Culture"/>.
/// </summary>
public static class Loc
{
    private static readonly ResourceManager Resources =
        new ResourceManager("Checkup.Core.Resources.Strings", typeof(Loc).Assembly);

    /// <summary>
    /// Formatting always follows ru-RU, whatever the system locale.
    /// </summary>
    public static CultureInfo Culture { get; } = CultureInfo.GetCultureInfo("ru-RU");

    /// <summary>
    /// A missing key yields "[key]" rather than null, so a gap shows in the interface.
    /// </summary>
    public static string Get(string key) =>
        Resources.GetString(key, CultureInfo.InvariantCulture) ?? "[" + key + "]";

    /// <summary>
    /// Формат по ключу в культуре <see cref="Culture"/>.
    /// </summary>
    public static string Format(string key, params object?[] args) =>
        string.Format(Culture, Get(key), args);
}
