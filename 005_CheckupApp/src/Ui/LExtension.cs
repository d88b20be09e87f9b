using System;
using System.Windows.Markup;
using Checkup.Core;

namespace Checkup.App.Ui;

/// <summary>
/// Разметка {ui:L ключ} — строка интерфейса на текущем языке.
/// Язык меняется целиком: окно перестраивается, и разметка берёт
/// строки новым вызовом, так что подстановка динамическая
/// через перестроение, не через привязки.
/// </summary>
public sealed class LExtension(string key) : MarkupExtension
{
    /// <summary>
    /// Key is the constructor argument, so markup can give it positionally: {ui:L key}.
    /// </summary>
    public string Key { get; } = key;
    public override object ProvideValue(IServiceProvider serviceProvider) => Loc.Get(Key);
}
