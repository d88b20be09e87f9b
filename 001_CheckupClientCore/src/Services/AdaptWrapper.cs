/*
 * Wraps an observable source so that, through To, each item it emits is mapped with Mapster into a
 * destination type chosen at the call.
 */
using System;
using System.Reactive.Linq;
using Mapster;

namespace Checkup.Client.Core.Services
{
    internal class AdaptWrapper<TSource>
    {
        private readonly IObservable<TSource> _repositoryResult;

        public AdaptWrapper(IObservable<TSource> repositoryResult)
        {
            _repositoryResult = repositoryResult;
        }

        public IObservable<TDestination> To<TDestination>()
        {
            return _repositoryResult.Select(r => r.Adapt<TDestination>());
        }
    }
}
