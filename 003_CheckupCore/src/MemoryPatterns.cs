namespace Checkup.Core;

/// <summary>
/// Чем проверяем память: значения, которые записываем в ячейки и потом сверяем.
/// </summary>
public static class MemoryPatterns
{
    /// <summary>Сколько раз подряд делаем запись-чтение каждой ячейки.</summary>
    public const int Count = 4;

    /// <summary>
    /// Значение ячейки. Зависит от прогона и адреса: если бы все ячейки одни и те же, ошибка в
    /// схеме адресации (обе линии собьёт в одну) прошла бы незамеченной. Прогоны разные:
    /// разные числа и их инверсии — чтобы каждый бит качнули в обе стороны.
    /// </summary>
    public static ulong Value(int pass, ulong index)
    {
        // Separates passes that use the same pattern kind. For example, passes 0 and 4 both use
        // kind 0 but get different values.
        var salt = (ulong)pass * 0x9E3779B97F4A7C15;
        // pass % 4 picks the pattern kind. For kind 3, bit 4 of the pass switches between a single
        // set bit and a single cleared bit.
        return (pass % 4) switch
        {
            0 => index * 0xD6E8FEB86659FD93 ^ salt,   // разные в разных ячейках
            1 => Mix(index ^ salt),                    // новое число в каждой, и другое в другой раз
            2 => ((index + (ulong)pass) & 1) == 0      // чередование битов
                ? 0xAAAAAAAAAAAAAAAA
                : 0x5555555555555555,
            _ => (pass & 4) == 0                       // стоячая единица в ячейке и дырка в остальных
                ? 1UL << (int)((index + (ulong)pass) & 63)
                : ~(1UL << (int)((index + (ulong)pass) & 63)),
        };
    }

    public static void Fill(Span<ulong> cells, int pass, ulong firstIndex)
    {
        // The same pass and firstIndex must be given to Verify, or every cell will read as a
        // mismatch.
        for (var i = 0; i < cells.Length; i++) cells[i] = Value(pass, firstIndex + (ulong)i);
    }

    /// <summary>
    /// Сколько ячеек расходится с тем, что записали. <paramref name="first"/> — где впервые.
    /// </summary>
    public static long Verify(ReadOnlySpan<ulong> cells, int pass, ulong firstIndex,
        out (ulong Index, ulong Expected, ulong Actual)? first)
    {
        first = null;
        long bad = 0;
        for (var i = 0; i < cells.Length; i++)
        {
            var expected = Value(pass, firstIndex + (ulong)i);
            if (cells[i] == expected) continue;
            bad++;
            // Only the earliest mismatch is kept. Later ones are only counted.
            first ??= (firstIndex + (ulong)i, expected, cells[i]);
        }
        return bad;
    }

    /// <summary>Перемешивает число так, чтобы соседние адреса давали несоседние числа.</summary>
    private static ulong Mix(ulong x)
    {
        // Overflow here must wrap whatever the project's checked setting is, since the mixing
        // relies on it.
        unchecked
        {
            x += 0x9E3779B97F4A7C15;
            x = (x ^ (x >> 30)) * 0xBF58476D1CE4E5B9;
            x = (x ^ (x >> 27)) * 0x94D049BB133111EB;
            return x ^ (x >> 31);
        }
    }
}
