using System.Collections.Generic;

namespace Checkup.Core;

/// <summary>
/// Обёртка первой линии — всё, через что правка лезет в Windows.
/// </summary>
/// <remarks>
/// От ISystemRepair отделили нарочно. Тот — всё одинаковые «запусти и смотри код возврата»,
/// и тестовая обёртка к нему — четыре общие строки. Здесь у каждой группы свой чекпоинт,
/// и одинаковые заглушки спрятали бы строки, за которые тест платится.
/// </remarks>
public interface ISystemTweaks
{
    /// <summary>
    /// Сейчас enabled у настройки. Поменяло бы то, что сделала сама правка.
    /// </summary>
    TweakReading Read(Tweak tweak);

    /// <summary>
    /// Что нужно сделать для включения. Пусто — значение уже такое. Читает старое первым,
    /// вместе с записью — иначе команда не вернётся.
    /// </summary>
    IReadOnlyList<SystemChange> Plan(Tweak tweak);

    /// <summary>
    /// Записать одно старое значение из файла программы. Сначала чекпоинт — у каждого шага.
    /// </summary>
    bool Apply(SystemChange change);

    /// <summary>
    /// Вернуть как было. Свойства, не созданные программой, — только удалить.
    /// Чужое значение не перетирать. Чекпоинт один — его и пишут, и запись трогает много шагов.
    /// </summary>
    bool Revert(SystemChange change);

    /// <summary>
    /// Что стоит сейчас — убрать из файла то, что уже вернули без программы.
    /// Свойства нет — пишут <c>(есть: нет)</c>, той же записью.
    /// </summary>
    bool TryCurrent(SystemChange change, out string value);

    /// <summary>
    /// Пункты автозагрузки — все три места Windows. Права у пользователя нет — пусто, не ошибка.
    /// </summary>
    /// <remarks>
    /// Побитовый двоичный флажок местом не считаем — это не имя программы, а признак включено/выключено.
    /// </remarks>
    IReadOnlyList<StartupItem> ReadStartup();

    /// <summary>
    /// Запись, чтобы включить или выключить. Счётчик прежнего состояния входит —
    /// тем же правилом. Чужой не тронуть — <see cref="StartupItem.CantChange"/>.
    /// </summary>
    SystemChange PlanStartup(StartupItem item, bool enable);

    /// <summary>
    /// Чьи у программы записи — sid. <c>null</c> — её не на что было проверить.
    /// </summary>
    /// <remarks>
    /// Вернуть чужое в реестр не откатывается: праву хватает, Windows отказывает.
    /// Передать нельзя — изменение под другим sid бывает у каждой второй флешки.
    /// </remarks>
    string? CurrentSid => null;
}
