/*
 * A read-only collection that also answers membership checks for an item.
 */
using System.Collections.Generic;

namespace Scout.Infrastructure
{
    public interface IReadOnlySet<T> : IReadOnlyCollection<T>
    {
        bool Contains(T item);
    }
}
