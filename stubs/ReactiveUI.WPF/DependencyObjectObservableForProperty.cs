// Stands in for ReactiveUI.WPF's DependencyObjectObservableForProperty: WhenAnyValue and the
// view bindings see changes of a DependencyProperty (TextBox.Text, ListView.SelectedItem, ...).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace ReactiveUI
{
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            // A DependencyProperty tells only after a change.
            if (beforeChanged || !typeof(DependencyObject).IsAssignableFrom(type))
                return 0;
            return GetDependencyProperty(type, propertyName) != null ? 4 : 0;
        }

        public IObservable<IObservedChange<object, object?>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var type = sender.GetType();
            var property = GetDependencyProperty(type, propertyName)
                ?? throw new ArgumentException($"{propertyName} is not a DependencyProperty of {type.FullName}");
            var descriptor = DependencyPropertyDescriptor.FromProperty(property, type);

            return Observable.Create<IObservedChange<object, object?>>(observer =>
            {
                var handler = new EventHandler((_, _) => observer.OnNext(new ObservedChange<object, object?>(sender, expression, default)));
                descriptor.AddValueChanged(sender, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, handler));
            });
        }

        private static DependencyProperty? GetDependencyProperty(Type type, string propertyName) =>
            type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                ?.GetValue(null) as DependencyProperty;
    }
}
