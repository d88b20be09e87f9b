using System;
using System.Collections.Generic;
using System.Linq;

namespace Checkup.Core;

/// <summary>
/// Разбор кода программы из автозагрузки — <c>реестр|место|имя</c>.
/// </summary>
/// <param name="Machine">Общий для машины (HKLM), иначе свой пользователя (HKCU).</param>
/// <param name="Approved">Куда писать выключение.</param>
public sealed record StartupId(bool Machine, string Approved, string Name);

/// <summary>Одно на запись, чтение и имя для журнала — чтобы не разошлись.</summary>
/// <remarks>
/// Вход — из файла программы, не от кода, — даже когда разбор никто из наружи не звал.
/// <c>|</c> в середине имени перенесёт всё после неё. Чужой код в файле — обычное дело:
/// файл переносят на другую Windows, а там его не писали.
/// </remarks>
public static class StartupIds
{
    /// <summary>
    /// Где Windows держит признак включения. Имя выбираем помимо этих и без правки в
    /// чужом — иначе флаг Windows выключила, а программа запустилась.
    /// </summary>
    /// <remarks>
    /// «Диспетчер задач» их владеет сам. Виден как выключен, включить — раздел пустой,
    /// не захватил и оставляет как есть.
    /// </remarks>
    public static readonly IReadOnlyList<string> Places = ["Run", "Run32", "StartupFolder"];

    public static StartupId? Parse(string id)
    {
        // Splitting into at most three parts keeps any later '|' inside the name, so
        // "HKCU|Run|a|b" gives the name "a|b".
        string[] parts = id.Split('|', 3);
        // A hive other than HKLM or HKCU, a place outside Places (compared case-sensitively) or an
        // empty name gives null instead of an exception, since the id is read from the record
        // file.
        if (parts.Length != 3 || parts[0] is not ("HKLM" or "HKCU")
                || !Places.Contains(parts[1], StringComparer.Ordinal) || parts[2].Length == 0)
            return null;

        // Сама Windows — не программа, а процесс: сразу запускает Центр безопасности и варит
        // пункт в «Диспетчере задач». Включить — она и так работает, выключить — выключаем
        // свою защиту; чужую всё равно не трогаем. Такой пункт просто не показываем — как
        // пустой каталог или отсутствующую папку.
        return parts[2].Equals("SecurityHealth", StringComparison.OrdinalIgnoreCase)
            ? null
            : new StartupId(parts[0] == "HKLM", parts[1], parts[2]);
    }
}
