using System.Windows;
using System.Windows.Input;

namespace Checkup.App.ViewModels;

/// A line in the app's notice box, with an optional action link.
public sealed record Notice(string Text, string? ActionText = null, ICommand? Action = null, string? ActionHint = null)
{
    /// <summary>
    /// This is true only when a command is set. ActionText alone does not make a link.
    /// </summary>
    public bool HasAction => Action is not null;

    public override string ToString() => Text;
}
