using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Checkup.Core;

/// <summary>Что было изменено в системе и к чему вернуть.</summary>
public sealed record SystemChange(string Kind, string Key, string OldValue, string NewValue,
                                  DateTime Time, string? Sid = null)
{
    /// <summary>
    /// The SID is left out of the JSON when it is null.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? Sid { get; init; } = Sid;
}

public sealed class MachineRecord
{
    public int Version { get; set; } = 1;
    public string MachineKey { get; set; } = "";
    public string Machine { get; set; } = "";
    public DateTime Updated { get; set; }
    /// <summary>Ставил ли наш пакет драйвер датчиков на этой машине.</summary>
    public bool SensorDriverInstalledByUs { get; set; }
    public List<SystemChange> Changes { get; set; } = new();
    public TestRecord? LastTest { get; set; }

    /// <summary>Путь служебного файла; в сам файл не пишется.</summary>
    [JsonIgnore]
    public string File { get; set; } = "";

    /// <summary>Есть ли что возвращать: свой драйвер датчиков или записанные изменения.</summary>
    [JsonIgnore]
    public bool HasChanges => SensorDriverInstalledByUs || Changes.Count > 0;

    /// <summary>
    /// Что пришлось сделать со своим файлом при чтении; <c>None</c>, когда всё в порядке.
    /// Повреждённый переименован рядом, нечитаемый оставлен как есть и будет перечитан на
    /// следующем запуске.
    /// </summary>
    [JsonIgnore]
    public MachineFileProblem Problem { get; set; }

    /// <summary>Запись отключена: лучше потерять один прогон, чем служебные файлы.</summary>
    [JsonIgnore]
    public bool SaveBlocked { get; set; }

    /// <summary>
    /// Исходная схема электропитания запоминается один раз — первая. Возвращает новую запись
    /// или <c>null</c>, если такая запись уже была.
    /// </summary>
    public SystemChange? HoldPowerScheme(Guid current, Guid wanted, DateTime now)
    {
        // Only the first original scheme is kept. Otherwise a later run would record the already
        // switched scheme as the one to restore.
        if (Changes.Any(c => c.Kind == "PowerScheme" && c.Key == "active"))
        {
            return null;
        }

        var change = new SystemChange("PowerScheme", "active", current.ToString(), wanted.ToString(), now);
        Changes.Add(change);
        return change;
    }
}

/// <summary>
/// Служебные файлы машин: что вернуть в системе и последний результат проверки.
///
/// Имя файла строится из модели и серийного номера платы, но по нему не находят: платы одной
/// модели часто носят одинаковый S/N. Поэтому в файле держится <see cref="MachineKey"/> —
/// UUID плюс серия — и своим считается файл с тем же ключом, каким бы он ни назывался.
/// </summary>
public sealed class MachineStore
{
    public const string FolderName = "Машины";

    private static readonly JsonSerializerOptions Json = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() },
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    public MachineStore(string root) => Root = root;

    public string Root { get; }

    /// <summary>
    /// Ключ машины: UUID и серийный номер без заглушек, через «|». Если оба пустые, ключом
    /// становится модель.
    /// </summary>
    public static string MachineKey(MachineInfo m)
    {
        // UUID из одних нулей, дефисов и F — тоже заглушка.
        var uuid = Names.IsPlaceholder(m.Uuid)
                   || m.Uuid.Trim('0', '-', 'F', 'f').Length == 0
            ? ""
            : m.Uuid.Trim();
        var serial = Names.IsPlaceholder(m.BiosSerial) ? "" : m.BiosSerial.Trim();
        // A blank UUID with serial "ABC" gives "|ABC". If both are blank the result is "|", which
        // is replaced by the model key.
        var key = $"{uuid}|{serial}";
        return key == "|" ? $"model:{Names.Model(m)}" : key;
    }

    /// <summary>Файл машины: первый, в ком ключ совпал, иначе новый под свободным именем.</summary>
    public MachineRecord Open(MachineInfo m)
    {
        var key = MachineKey(m);
        var problem = MachineFileProblem.None;
        if (Directory.Exists(Root))
        {
            // Файлы с ожидаемым именем читаются первыми.
            var likely = BaseName(m);
            // Only *.json files are scanned, so .tmp and .broken leftovers never come back as
            // records. The file list is fixed before the loop, which may rename files.
            foreach (var file in Directory.GetFiles(Root, "*.json")
                                          .OrderBy(f =>
                                              Path.GetFileName(f).StartsWith(
                                                  likely, StringComparison.OrdinalIgnoreCase)
                                                  ? 0
                                                  : 1)
                                          .ToList())
            {
                // Переименовывать и отмечать сбой можно только файл с именем этой машины.
                var own = IsOwnName(file, likely);
                try
                {
                    var record = JsonSerializer.Deserialize<MachineRecord>(
                        File.ReadAllText(file), Json);
                    // A duplicate board S/N lets another machine share this file name, so only a
                    // matching key counts.
                    if (record == null || record.MachineKey != key)
                    {
                        continue;
                    }

                    // File is not stored in the JSON, so it is set from the path actually read.
                    record.File = file;
                    return record;
                }
                catch (JsonException e)
                {
                    Log.Warn($"Служебный файл {LogName(file)} повреждён: {e.GetType().Name}");
                    // A damaged file under another machine's name is only logged and left
                    // untouched.
                    if (own)
                    {
                        // Отметка нечитаемого файла не перебивается.
                        var verdict = MoveAside(file) ? MachineFileProblem.MovedAside
                                                      : MachineFileProblem.Unreadable;
                        if (problem != MachineFileProblem.Unreadable)
                        {
                            problem = verdict;
                        }
                    }
                }
                catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                {
                    Log.Warn($"Служебный файл {LogName(file)} не прочитан: " +
                             e.GetType().Name);
                    if (own)
                    {
                        // Unreadable wins over any earlier MovedAside and blocks saving.
                        problem = MachineFileProblem.Unreadable;
                    }
                }
            }
        }

        // With no match, a new record is created under a free name, so an existing file with the
        // same base name is never overwritten.
        return new MachineRecord
        {
            MachineKey = key,
            Machine = Names.Model(m),
            File = FreeName(m),
            Problem = problem,
            SaveBlocked = problem == MachineFileProblem.Unreadable,
        };
    }

    public void Save(MachineRecord record)
    {
        // Свой файл не прочитан — перезапись уничтожила бы его.
        if (record.SaveBlocked)
        {
            throw new IOException("Служебный файл этой машины занят или не читается — " +
                                  "запись отключена, чтобы не потерять его.");
        }

        Directory.CreateDirectory(Root);
        // Updated is set before serializing so that the file carries the save time.
        record.Updated = DateTime.Now;
        // Через временный файл: при обрыве питания посреди записи старый файл цел, а не заменён
        // наполовину.
        var tmp = record.File + ".tmp";
        // The bytes are UTF-8 without a byte order mark.
        var json = new UTF8Encoding(false).GetBytes(
            JsonSerializer.Serialize(record, Json));
        try
        {
            // WriteThrough и Flush выпускают буфер в накопитель, иначе файл
            // "успешно записался" лишь в кэш.
            using (var stream = new FileStream(tmp, FileMode.Create, FileAccess.Write,
                                               FileShare.None, 4096, FileOptions.WriteThrough))
            {
                stream.Write(json);
                stream.Flush(flushToDisk: true);
            }

            // The old file is replaced only after the new bytes are fully written and flushed.
            File.Move(tmp, record.File, overwrite: true);
        }
        catch
        {
            // Недописанный .tmp убирается, ошибка идёт дальше.
            try
            {
                File.Delete(tmp);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
            }
            // The original exception propagates, not a failure from the cleanup.
            throw;
        }
    }

    /// <summary>
    /// Имя служебного файла для журнала — коротким хешем, а не самим именем: в имени стоит
    /// серийный номер платы.
    /// </summary>
    public static string LogName(string file)
    {
        // The first 3 bytes of SHA-256 give 6 hex digits, so the result is "машина-" plus six
        // lowercase hex characters. Lowercasing first makes names that differ only in case log the
        // same.
        var hash = Convert.ToHexString(SHA256.HashData(
            Encoding.UTF8.GetBytes(Path.GetFileName(file).ToLowerInvariant())), 0, 3);
        return "машина-" + hash.ToLowerInvariant();
    }

    /// <summary>Чей это файл: базовое имя плюс счётчик коллизии, и ничего чужого.</summary>
    private static bool IsOwnName(string file, string likely)
    {
        var stem = Path.GetFileNameWithoutExtension(file);
        return stem.Equals(likely, StringComparison.OrdinalIgnoreCase)
               || (stem.StartsWith(likely + "_", StringComparison.OrdinalIgnoreCase)
                   && int.TryParse(stem[(likely.Length + 1)..], out _));
    }

    private static bool MoveAside(string file)
    {
        try
        {
            var aside = file + ".broken";
            // An earlier copy is never overwritten: "x.json.broken" is tried first, then
            // "x.json.broken2", then "x.json.broken3".
            for (var k = 2; File.Exists(aside); k++)
            {
                aside = $"{file}.broken{k}";
            }

            File.Move(file, aside);
            Log.Warn($"Служебный файл {LogName(file)} повреждён: " +
                     "сохранён рядом как .broken, начинаю новый");
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            Log.Warn($"Служебный файл {LogName(file)} повреждён и не переименован: " +
                     e.GetType().Name);
            // Returning false tells Open that the damaged file is still in place.
            return false;
        }
    }

    private string FreeName(MachineInfo m)
    {
        var likely = BaseName(m);
        var file = Path.Combine(Root, likely + ".json");
        // If "Model_SN.json" is taken, "Model_SN_2.json" follows, then "_3", which matches what
        // IsOwnName accepts.
        for (var k = 2; File.Exists(file); k++)
        {
            file = Path.Combine(Root, $"{likely}_{k}.json");
        }

        return file;
    }

    private static string BaseName(MachineInfo m)
    {
        // When the serial is a placeholder, the first UUID group stands in for it.
        var id = Names.IsPlaceholder(m.BiosSerial)
            ? m.Uuid?.Split('-')[0] ?? "без-номера"
            : m.BiosSerial.Trim();
        return Sanitize(Names.Model(m) + "_" + id);
    }

    private static string Sanitize(string name)
    {
        var bad = Path.GetInvalidFileNameChars();
        // Invalid characters become '_'. Leading and trailing spaces and dots are trimmed because
        // Windows drops them from file names, and the result is cut to 80 characters.
        var s = new string(name.Select(c => bad.Contains(c) ? '_' : c).ToArray()).Trim(' ', '.');
        return s.Length <= 80 ? s : s[..80];
    }
}
