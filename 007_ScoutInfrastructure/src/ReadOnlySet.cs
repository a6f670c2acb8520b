/*
 * Read-only view over a HashSet that exposes membership, count and enumeration only.
 */
using System.Collections;
using System.Collections.Generic;

namespace Scout.Infrastructure
{
    public class ReadOnlySet< T > : IReadOnlySet< T >
    {
        readonly HashSet< T > _set;

        public ReadOnlySet( IEnumerable< T > items = null )
        {
            // Copies items into a new set, so duplicates collapse and a null sequence gives an
            // empty set.
            _set = new HashSet< T >( items ?? new T[ 0 ] );
        }

        public ReadOnlySet( HashSet< T > set )
        {
            // Wraps the given set without copying, as the implicit conversion does, so later
            // changes to that set show through.
            _set = set;
        }

        public ReadOnlySet()
        {
            _set = new HashSet< T >();
        }

        public bool Contains( T item )
        {
            return _set.Contains( item );
        }

        public int Count
        {
            get { return _set.Count; }
        }

        public IEnumerator< T > GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        public static implicit operator ReadOnlySet< T >( HashSet< T > hashSet )
        {
            return new ReadOnlySet< T >( hashSet );
        }
    }
}
