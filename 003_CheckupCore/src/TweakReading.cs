namespace Checkup.Core;

/// <summary>
/// Что слой увидел про настройку Windows, когда смотрел.
/// </summary>
/// <param name="Unavailable">Почему не смогли — «чтение запрещено», если свойство закрыл антивирус, и т.п.</param>
/// <remarks>
/// Выключено и не смогли посмотреть — два разных ответа, и обещали их сказать разными словами.
/// </remarks>
public sealed record TweakReading(bool IsOn, string? Unavailable = null);
