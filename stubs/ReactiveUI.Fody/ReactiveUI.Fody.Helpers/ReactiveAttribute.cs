// Stand-in for ReactiveUI.Fody.Helpers.ReactiveAttribute (ReactiveUI.Fody is not served).
// The ReactiveUI.Fody weaver in stubs/ReactiveUI.Fody turns the setter of each auto-property
// marked with it into RaiseAndSetIfChanged.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
