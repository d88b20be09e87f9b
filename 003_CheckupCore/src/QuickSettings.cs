using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Checkup.Core;

/// <summary>
/// Быстрые настройки: запомнить как было, менять через первую линию, вернуть — и в Безопасном режиме тоже.
/// </summary>
/// <remarks>
/// Отдельно от <see cref="IsolationGraft"/>, хоть правило то же. Тому довольно реестра: Защитник
/// читает без Windows. Здесь половина записей и есть Windows — <c>--reschedule</c>.
/// </remarks>
public sealed class QuickSettings
{
    public QuickSettings(ISystemTweaks system, MachineRecord record, Func<bool> save)
    {
        _system = system;
        _record = record;
        _save = save;
    }

    // Для вызывающих, которым результат записи не важен: считаем, что файл записался.
    public QuickSettings(ISystemTweaks system, MachineRecord record, Action save)
        : this(system, record, () => { save(); return true; }) { }

    private readonly ISystemTweaks _system;
    private readonly MachineRecord _record;
    private readonly Func<bool> _save;

    /// <summary>
    /// Что сейчас у настройки. <paramref name="reason"/> — почему вместо ответа: значения нет,
    /// когда прочитать не смогли.
    /// </summary>
    public TweakState State(Tweak tweak, out string? reason)
    {
        TweakReading read = _system.Read(tweak);
        reason = read.Unavailable;
        if (read.Unavailable != null) return TweakState.Unavailable;
        if (!read.IsOn) return TweakState.Off;
        // The setting is on but the record holds nothing of this kind, so it was turned on without
        // this program.
        return Ours(tweak).Count > 0 ? TweakState.On : TweakState.AlreadyOn;
    }

    /// <summary>
    /// Включить. Файл сохраняется до записи в Windows — иначе после сбоя кнопка увидит «Выключено»,
    /// и второе нажатие даст нечего вернуть. Файл записался, Windows не дала — обратно, что успели
    /// записать несмотря на сбой.
    /// </summary>
    public bool Enable(Tweak tweak)
    {
        TweakReading read = _system.Read(tweak);
        if (read.Unavailable != null) return false;

        IReadOnlyList<SystemChange> planned = _system.Plan(tweak);
        // An empty plan records nothing. The answer is just whether the setting is already on.
        if (planned.Count == 0) return read.IsOn; // Включал кто-то другой, и нам уже нечего прятать.

        List<SystemChange> added = [];
        // Only Kind and Key are matched, so enabling again keeps the original value already saved
        // instead of recording the current, already changed one.
        foreach (SystemChange change in planned)
            if (!_record.Changes.Any(c => c.Kind == change.Kind && c.Key == change.Key))
            {
                _record.Changes.Add(change);
                added.Add(change);
            }

        // The record is written to the drive before any Apply. If that write fails, Windows is
        // left untouched.
        if (!SaveOrForget(added, tweak.ToString())) return false;

        foreach (SystemChange change in planned)
            if (!_system.Apply(change))
            {
                Log.Warn($"Быстрые настройки: {tweak} — не записалось {change.Key} = {change.NewValue ?? "нет"}, возвращаю сделанное");
                // Disable reverts every recorded change of this tweak. That includes planned ones
                // not yet applied and ones left from earlier sessions.
                Disable(tweak);
                return false;
            }

        return true;
    }

    /// <summary>
    /// Вернуть что записали. Не полный успех — чужое изменение, тем же правилом, что и флешка. Не
    /// саму настройку, а то, что в файле: умерла записью в Безопасном Windows — <c>--reschedule</c>.
    /// </summary>
    public bool Disable(Tweak tweak) => Revert(Ours(tweak)).Count == 0;

    private List<SystemChange> Ours(Tweak tweak) => _record.Changes.Where(c => c.Kind == tweak.ToString()).ToList();

    /// <summary>
    /// Записывать старое значение в файл и только потом тронуть Windows — иначе «выйду — всё
    /// верну» клянётся, а при сбое защиты файл у флешки не на месте.
    /// </summary>
    /// <remarks>
    /// Записей от нас не останется — Windows получит только что было. Если и к её работе не
    /// дотронулись — зря пугать при выходе, поэтому пусто.
    /// </remarks>
    private bool SaveOrForget(List<SystemChange> added, string what)
    {
        if (_save()) return true;

        // Only this call's entries are dropped, so the record in memory matches the one on the
        // drive. Entries saved earlier stay.
        foreach (SystemChange change in added) _record.Changes.Remove(change);
        Log.Warn($"Быстрые настройки: {what} — старое значение не записалось на флешку, Windows не меняю");
        return false;
    }

    /// <summary>
    /// Вернуть как было. Свойство, созданное программой, — только удалить: оставить пустым — уже
    /// другое значение.
    /// </summary>
    /// <remarks>
    /// Чужую правку не перетирать тем же правилом. Чужое изменение — не на этой флешке: путь
    /// смонтирован как диск с другими правами и сделанному здесь не отвечает. Такие оставляем —
    /// уберёт тот, кто включал. <see cref="RevertAll"/> считает их, чтобы не ответить «всё сделано».
    /// </remarks>
    private List<SystemChange> Revert(List<SystemChange> changes)
    {
        List<SystemChange> kept = new();
        // The count is reset on each call, so it covers only the latest revert.
        SkippedOtherAccount = 0;
        // Changes are undone in reverse order, so the last one recorded is restored first. The
        // loop reads the list passed in, which every caller builds as a copy, so removing from the
        // record inside it is safe.
        for (int i = changes.Count - 1; i >= 0; i--)
        {
            SystemChange change = changes[i];
            // A null Sid counts as the current account. While CurrentSid is null, every change
            // that carries a Sid is kept and counted here.
            if (change.Sid != null && !string.Equals(change.Sid, _system.CurrentSid, StringComparison.OrdinalIgnoreCase))
            {
                SkippedOtherAccount++;
                kept.Add(change);
                continue;
            }

            bool done;
            try { done = _system.Revert(change); }
            catch (Exception ex) { Log.Warn($"Вернуть как было: {change.Kind}/{change.Key} — ошибка", ex); done = false; }

            if (done) _record.Changes.Remove(change); else kept.Add(change);
        }

        // The record is saved once after the whole loop, and the result is not checked.
        _save();
        return kept;
    }

    /// <summary>
    /// Закончить сеанс — то, без чего выйти нельзя: «умерла» настройка и автозагрузка
    /// чужое не трогают, даром выключенная защита.
    /// </summary>
    /// <remarks>
    /// Надстройка — под своим чекпоинтом, как первая линия: новых строк на
    /// главном обёртку не обязывает, «сбои собраны» — про строки главного.
    /// </remarks>
    public IReadOnlyList<string> RevertAll() =>
        Revert([.. _record.Changes]).Select(c => c.Kind).Distinct().ToList();

    /// <summary>
    /// Убрать из файла уже вернули без программы: защиту выключили флешкой
    /// <c>--reschedule</c>, переехавшая автозагрузка, место удалено — иначе «всё вернётся» и
    /// четыре вызова Windows, которым нечего делать. Чужое изменение не убираем: докажем, только
    /// зная значение — как у флешки (<c>--cleanup</c>).
    /// </summary>
    public int Tidy()
    {
        // Entries of another account are never removed. An entry goes only when TryCurrent
        // succeeds and the current value equals the saved old value, ignoring case.
        int removed = _record.Changes.RemoveAll(c =>
            c.Sid != null && !string.Equals(c.Sid, _system.CurrentSid, StringComparison.OrdinalIgnoreCase)
                ? false
                : _system.TryCurrent(c, out string current)
                    && string.Equals(current, c.OldValue, StringComparison.OrdinalIgnoreCase));

        // The drive is written only when something was removed.
        if (removed > 0)
        {
            Log.Info($"Служебный файл: {removed} изм. уже вернули без программы — убираю из списка");
            _save();
        }

        return removed;
    }

    /// <summary>
    /// Чужие изменения под чужим sid — для «не все вернулись под этим аккаунтом». Считает записи
    /// последнего отката, не всё когда-либо оставленное.
    /// </summary>
    public int SkippedOtherAccount { get; private set; }

    /// <summary>
    /// Всё, что умеет быстрое меню. Та же надстройка — под своим чекпоинтом, как первая линия.
    /// </summary>
    public static readonly Tweak[] All =
    [
        Tweak.DesktopIcons,
        Tweak.HighPerformance,
        Tweak.NoAds,
        Tweak.ExplorerThisPc,
        Tweak.NoFastStartup,
    ];

    /// <summary>
    /// Сколько записей автозагрузки ещё на флешке — для «выйду — всё верну»: файла проверки нет,
    /// а сложения «enabled=0+enabled=1» нащитать можно.
    /// </summary>
    public int StartupChanges => _record.Changes.Count(c => c.Kind == "Startup");

    /// <summary>
    /// Включить или выключить. Повторное нажатие — отменить, пустой запись правки не оставляет.
    /// Чужой — <see cref="StartupItem.CantChange"/>, план всё равно дал бы путь, который Windows
    /// закрыла.
    /// </summary>
    public bool SetStartup(StartupItem item, bool enable)
    {
        // An item that cannot change reports success only if it is already in the requested state.
        // An item already in that state is left untouched.
        if (item.CantChange != null || item.Enabled == enable) return item.Enabled == enable;

        // Вместо записи — вернуть ту же. Иначе второе нажатие прятало бы другую:
        // прежнее состояние уже внутри её счётчика.
        List<SystemChange> mine = _record.Changes.Where(c => c.Kind == "Startup" && c.Key == item.Id).ToList();
        // A second toggle of the same item reverts its recorded entry instead of adding another.
        // It succeeds only if nothing was kept.
        if (mine.Count > 0) return Revert(mine).Count == 0;

        SystemChange change = _system.PlanStartup(item, enable);
        _record.Changes.Add(change);
        // The change is recorded before Apply. If the save fails, the entry is dropped again.
        if (!SaveOrForget([change], "автозагрузка " + item.Name)) return false;

        if (_system.Apply(change)) return true;

        Log.Warn("Автозагрузка: " + item.Name + " — не переключилась, возвращаю");
        // The revert's result is not used, and a failed switch always returns false.
        Revert([change]);
        return false;
    }
}

/// <summary>
/// Ожидание медленных источников с общим пределом времени.
/// </summary>
public static class SlowSources
{
    /// <summary>
    /// Ограничен ли источник общим пределом времени.
    /// </summary>
    public static bool IsLimited(string id) => !Unbounded.Contains(id);

    /// <summary>
    /// Время ожидания по умолчанию.
    /// </summary>
    public static readonly TimeSpan DefaultLimit = TimeSpan.FromSeconds(120);

    /// <summary>
    /// Источники, которые ждут без предела времени.
    /// </summary>
    public static readonly IReadOnlySet<string> Unbounded = new HashSet<string> { "system" };

    /// <summary>
    /// Ждать все источники не дольше предела и вернуть коды тех, что не успели.
    /// Отмена снаружи во время ожидания бросает исключение.
    /// </summary>
    public static async Task<IReadOnlyList<string>> WaitAsync(
        IReadOnlyList<(string Id, Task Task)> sources, TimeSpan limit,
        System.Threading.CancellationToken cancel = default)
    {
        Task all = Task.WhenAll(sources.Select(s => s.Task));
        using var stop = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(cancel);
        // The linked token ends the delay on outside cancellation. It is also cancelled once every
        // source finishes, so the timer does not outlive the wait.
        Task expired = Task.Delay(limit, stop.Token);
        // A faulted source does not throw here, because WhenAny only reports which task finished
        // first.
        if (await Task.WhenAny(all, expired) == all)
            stop.Cancel();
        else
            cancel.ThrowIfCancellationRequested();

        // Faulted and cancelled tasks count as completed. Only tasks still running at the limit
        // are listed.
        return sources.Where(s => !s.Task.IsCompleted).Select(s => s.Id).ToList();
    }

    /// <summary>
    /// Результат задачи, если она успешно завершилась, иначе null.
    /// </summary>
    /// <remarks>
    /// Незавершённая или упавшая задача — не сбой: просто нет данных.
    /// </remarks>
    public static T? ResultOrNull<T>(Task<T?> task) where T : class =>
        task.IsCompletedSuccessfully ? task.Result : null;
}
