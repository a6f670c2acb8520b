/*
 * Immutable begin/end pair of DateTime values with inclusive containment, intersection,
 * cross-range and value equality. Nothing requires Begin to be before End; Duration handles that
 * case, and Contains then finds no point inside the range.
 */
using System;

namespace Scout.Infrastructure
{
    public struct DateTimeRange
    {
        readonly DateTime _begin;
        readonly DateTime _end;

        public DateTime Begin
        {
            get { return _begin; }
        }

        public DateTime End
        {
            get { return _end; }
        }

        public TimeSpan Duration
        {
            get
            {
                // When End is before Begin, End is moved forward by the gap rounded up to whole
                // hours: Begin 10:30 and End 08:00 give a 2.5 h gap, End becomes 11:00 and
                // Duration is 30 min; a gap of exactly 2 h gives zero.
                var end = _end;

                if( end < _begin )
                {
                    end = end.AddHours( Math.Ceiling( ( _begin - end ).TotalHours ) );
                    // Clamp so Duration is never negative.
                    if( end < _begin ) { end = _begin; }
                }

                return ( end - _begin );
            }
        }

        public DateTimeRange( DateTime begin, DateTime end )
        {
            _begin = begin;
            _end = end;
        }

        public bool TryGetCrossRange( DateTimeRange range, out DateTimeRange? crossRange )
        {
            crossRange = null;

            // Both ends are inclusive, so ranges that only touch at one instant intersect and
            // yield a zero-length cross range.
            if( !IsIntersect( range ) ) { return false; }

            // Cases in order: range inside this gives range; range starting earlier gives Begin to
            // range.End; range ending later gives range.Begin to End; otherwise range covers this
            // and this is returned. E.g. this 10:00-12:00 and range 11:00-13:00 give 11:00-12:00.
            if( range.Begin >= Begin && range.End <= End )
            {
                crossRange = range;
            }
            else if( range.Begin < Begin && range.End <= End )
            {
                crossRange = new DateTimeRange( Begin, range.End );
            }
            else if( range.Begin >= Begin && range.End > End )
            {
                crossRange = new DateTimeRange( range.Begin, End );
            }
            else
            {
                crossRange = this;
            }

            return true;
        }

        #region Equality members

        public override bool Equals( object obj )
        {
            if( ReferenceEquals( null, obj ) ) return false;
            return obj is DateTimeRange && Equals( ( DateTimeRange )obj );
        }

        public bool Equals( DateTimeRange other )
        {
            return _begin.Equals( other._begin ) && _end.Equals( other._end );
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ( _begin.GetHashCode()*397 ) ^ _end.GetHashCode();
            }
        }

        public static bool operator ==( DateTimeRange left, DateTimeRange right )
        {
            return left.Equals( right );
        }

        public static bool operator !=( DateTimeRange left, DateTimeRange right )
        {
            return !left.Equals( right );
        }

        #endregion

        public bool Contains( DateTime dateTimePoint )
        {
            return Begin <= dateTimePoint && End >= dateTimePoint;
        }

        public bool Contains( DateTimeRange range )
        {
            return Contains( range.Begin ) && Contains( range.End );
        }

        public bool IsIntersect( DateTimeRange range )
        {
            // Checking both directions covers partial overlap as well as either range lying wholly
            // inside the other.
            return Contains( range.Begin ) ||
                   Contains( range.End ) ||
                   range.Contains( Begin ) ||
                   range.Contains( End );
        }

        public override string ToString( )
        {
            return string.Format( "{0} --> {1}",
                                  Begin.ToString( "dd.MM.yyyy HH:mm:ss" ),
                                  End.ToString( "dd.MM.yyyy HH:mm:ss" ) );
        }
    }
}
