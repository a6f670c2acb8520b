/*
 * A read-only collection that also answers membership checks, like a set.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Scout.Platform.Library.Collections
{
    public interface IReadOnlySet<T> : IReadOnlyCollection<T>
    {
        bool Contains(T item);
    }
}
