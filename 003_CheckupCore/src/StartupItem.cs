namespace Checkup.Core;

/// <summary>
/// Программа из автозагрузки Windows.
/// </summary>
/// <param name="Id">Код программы — чтобы не спутать с другой такой же.</param>
/// <param name="Name">Как называется.</param>
/// <param name="Details">Подробности для понимающего — нужный путь или сервер.</param>
/// <param name="Enabled">Включена сейчас.</param>
/// <param name="CantChange">Почему переключать нельзя — так бывает только у самой Windows.</param>
/// <remarks>
/// Подробности нужны самому понимающему: одноимённая
/// программа прописана сразу в нескольких местах, и без пути не понять, которую переключили.
/// </remarks>
public sealed record StartupItem(string Id, string Name, string Details, bool Enabled, string? CantChange = null);
