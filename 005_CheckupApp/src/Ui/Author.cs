namespace Checkup.App.Ui;

/// <summary>Ссылки автора программы, вшитые в сборку.</summary>
public static class Author
{
    /// <summary>
    /// Ссылка поддержки для окна «О программе»; <c>null</c> — её нет: сборка не знает
    /// страницы поддержки, ни для демо, ни для проверки машины.
    /// </summary>
    public static string? Support(bool demo) => null;

    /// <summary>Адрес для подписи: без схемы, «www.» и косой черты в конце — «t.me/example_dev».</summary>
    public static string Short(string url)
    {
        var text = url;
        foreach (var prefix in new[] { "https://", "http://", "www." })
            if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) text = text[prefix.Length..];
        return text.TrimEnd('/');
    }
}
