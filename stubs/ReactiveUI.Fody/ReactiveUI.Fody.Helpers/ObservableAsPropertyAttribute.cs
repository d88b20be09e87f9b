// Stand-in for ReactiveUI.Fody.Helpers.ObservableAsPropertyAttribute (ReactiveUI.Fody is not served).
// The ReactiveUI.Fody weaver in stubs/ReactiveUI.Fody gives each property marked with it a field
// "$Name" of type ObservableAsPropertyHelper<T> (set by ToPropertyEx) and a getter that returns its value.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableAsPropertyAttribute : Attribute
    {
    }
}
