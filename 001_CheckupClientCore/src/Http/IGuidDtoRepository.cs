using System;
using Checkup.Client.Core.Repositories.Abstracts;
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Client.Core.Http
{
    /// <summary>
    /// A repository of top-level records keyed by Guid.
    /// </summary>
    public interface IGuidDtoRepository<TDto> : IDtoRepository<TDto, Guid> where TDto : class, IEntity<Guid>
    {
    }
}
