/*
 * An immutable icon-and-text pair; ToString returns only Text.
 */
using System.Windows.Media;

namespace Checkup.App.ViewModels;

public sealed record SetupStep(Geometry Icon, string Text)
{
    public override string ToString() => Text;
}
