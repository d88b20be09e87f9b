namespace Checkup.Core;

/// <summary>Русское склонение числительных: «1 тест», «2 теста», «5 тестов», «377 тестов».</summary>
public static class Plural
{
    /// <param name="forms">Три формы через «|»: 1 / 2–4 / 0 и 5–20.</param>
    public static string Pick(long n, string forms)
    {
        var f = forms.Split('|');
        // 11 to 14 take the third form: 11 тестов but 21 тест. Negative numbers use the same form
        // as positive ones.
        var m = Math.Abs(n) % 100;
        var d = m % 10;
        var i = m is >= 11 and <= 14 ? 2 : d == 1 ? 0 : d is >= 2 and <= 4 ? 1 : 2;
        // If fewer than three forms are given, the last one stands in for the missing forms.
        return f[Math.Min(i, f.Length - 1)];
    }

    /// <summary>С числом впереди: «2 теста».</summary>
    public static string Format(long n, string forms) => $"{n} {Pick(n, forms)}";
}
