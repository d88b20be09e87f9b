// Stand-in for ReactiveUI.Fody.Helpers.ObservableAsPropertyExtensions (ReactiveUI.Fody is not served).
// ToPropertyEx makes the helper through ReactiveUI's ToProperty and stores it in the field "$Name" that the
// ReactiveUI.Fody weaver adds for an [ObservableAsProperty] property; the woven getter reads it from there.
using System;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reflection;

namespace ReactiveUI.Fody.Helpers
{
    public static class ObservableAsPropertyExtensions
    {
        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(
            this IObservable<TRet> item,
            TObj source,
            Expression<Func<TObj, TRet>> property,
            TRet initialValue = default!,
            bool deferSubscription = false,
            IScheduler? scheduler = null)
            where TObj : ReactiveObject
        {
            var result = item.ToProperty(source, property, initialValue, deferSubscription, scheduler);

            var member = ((MemberExpression)property.Body).Member;
            var field = member.DeclaringType!.GetField("$" + member.Name, BindingFlags.Instance | BindingFlags.NonPublic)
                ?? throw new ArgumentException(
                    $"{member.DeclaringType}.{member.Name} has no [ObservableAsProperty] field; was the ReactiveUI weaver run?",
                    nameof(property));
            field.SetValue(source, result);
            return result;
        }
    }
}
