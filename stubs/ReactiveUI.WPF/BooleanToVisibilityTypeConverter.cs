// Stands in for ReactiveUI.WPF's BooleanToVisibilityTypeConverter: binds a bool to Visibility
// (false collapses); the conversion hint true inverts it, as SearchPage passes it.
using System;
using System.Windows;

namespace ReactiveUI
{
    public class BooleanToVisibilityTypeConverter : IBindingTypeConverter
    {
        public int GetAffinityForObjects(Type fromType, Type toType) =>
            fromType == typeof(bool) && toType == typeof(Visibility) ? 10 : 0;

        public bool TryConvert(object? from, Type toType, object? conversionHint, out object? result)
        {
            var value = from is true;
            if (conversionHint is true)
                value = !value;
            result = value ? Visibility.Visible : Visibility.Collapsed;
            return true;
        }
    }
}
