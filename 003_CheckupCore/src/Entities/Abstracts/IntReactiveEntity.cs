/*
 * Fixes the key type of ReactiveEntity to int for integer-keyed entities.
 */
using Checkup.Core.Entities.Interfaces;

namespace Checkup.Core.Entities.Abstracts
{
    public abstract class IntReactiveEntity : ReactiveEntity<int>
    {
    }
}
