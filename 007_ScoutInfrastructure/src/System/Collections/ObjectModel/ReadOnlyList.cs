/*
 * Read-only wrapper over an IList that exposes indexing, counting and enumeration and answers
 * every mutating IList or ICollection member with NotSupportedException. The list is wrapped, not
 * copied, so changes made through the original reference stay visible here. It is declared in the
 * System.Collections.ObjectModel namespace, so code importing that namespace picks it up by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    public class ReadOnlyList< T > : IReadOnlyList< T >, IList< T >
    {
        /// <summary>
        /// Wraps an empty array, giving a list whose Count stays 0.
        /// </summary>
        public ReadOnlyList()
            : this( new T[ 0 ] )
        {
        }

        public ReadOnlyList( IList< T > list )
        {
            // Null is rejected here, so _list is never null afterwards.
            if( list == null ) { throw new ArgumentNullException( "list" ); }
            _list = list;
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public T this[ int index ]
        {
            // Out-of-range indexes throw whatever the wrapped list throws.
            get { return _list[ index ]; }
        }

        public IEnumerator< T > GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        int IList< T >.IndexOf( T item )
        {
            return _list.IndexOf( item );
        }

        void IList< T >.Insert( int index, T item )
        {
            throw new NotSupportedException();
        }

        void IList< T >.RemoveAt( int index )
        {
            throw new NotSupportedException();
        }

        T IList< T >.this[ int index ]
        {
            get
            {
                return this[ index ];
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        void ICollection< T >.Add( T item )
        {
            throw new NotSupportedException();
        }

        void ICollection< T >.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection< T >.Contains( T item )
        {
            return _list.Contains( item );
        }

        void ICollection< T >.CopyTo( T[] array, int arrayIndex )
        {
            _list.CopyTo( array, arrayIndex );
        }

        bool ICollection<T>.IsReadOnly
        {
            // Reports read-only regardless of the wrapped list.
            get { return true; }
        }

        bool ICollection< T >.Remove( T item )
        {
            throw new NotSupportedException();
        }

        readonly IList< T > _list;
    }
}
