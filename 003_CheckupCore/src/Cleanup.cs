namespace Checkup.Core;

// Каталог мусорных папок: путь и возраст, с которого содержимое считается
// мусором; без возраста — всё содержимое (кэш закрытого браузера)
public sealed record JunkFolder(string Path, TimeSpan MinAge = default,
    IReadOnlyList<string>? SkipDirs = null);

// Итог сканирования одного пункта: размер, число файлов и причина,
// если обход был заблокирован
public sealed record CleanupScan(CleanupArea Area, long Bytes, int Files,
    string? Blocked = null);
