using System;
using System.Reactive.Linq;
using Checkup.Client.Core.Http;
using Checkup.Client.Core.Services;

namespace Checkup.Client.Core.Extensions
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Keeps the value of an OK answer. NotFound gives null (callers then start a new
        /// entity); any other answer fails the observable.
        /// </summary>
        public static IObservable<T> UnwrapResult<T>(this IObservable<(Response Response, T Result)> source)
        {
            return source.Select(r => r.Response switch
            {
                Response.OK => r.Result,
                Response.NotFound => default,
                _ => throw new InvalidOperationException($"The server answered {r.Response}.")
            });
        }

        /// <summary>
        /// Starts a Mapster mapping of each item: source.Adapt&lt;TDto&gt;().To&lt;TEntity&gt;().
        /// </summary>
        internal static AdaptWrapper<T> Adapt<T>(this IObservable<T> source)
        {
            return new AdaptWrapper<T>(source);
        }
    }
}
