/*
 * Wraps a read-only set with an error record, so a method can return either a set or a failure
 * through implicit conversions. A HashSet is wrapped in a ReadOnlySet before it is stored, while a
 * ReadOnlySet is stored as given. HasValue follows whether the stored set reference is non-null,
 * and it backs the bool conversion.
 */
using System.Collections.Generic;
using Scout.Platform.Library.Collections;

namespace Scout.Platform.Foundation.Components
{
    public struct SpfSetResult<TData>
    {
        public readonly bool HasValue;
        public readonly IReadOnlySet<TData> Value;
        public readonly SpfError ErrorInfo;

        public SpfSetResult(IReadOnlySet<TData> value, SpfError errorInfo)
        {
            // An empty set still gives HasValue true; only a null reference signals no value.
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        public static implicit operator SpfSetResult<TData>(SpfError erroInfo)
        {
            return new SpfSetResult<TData>(null, erroInfo);
        }

        public static implicit operator SpfSetResult<TData>(SpfWarning warningInfo)
        {
            // A warning produces a result with no value, like an error, through its conversion to
            // SpfError.
            return new SpfSetResult<TData>(null, warningInfo);
        }

        public static implicit operator SpfSetResult<TData>(HashSet<TData> data)
        {
            // Callers see the set only through the ReadOnlySet wrapper's IReadOnlySet interface,
            // not as the HashSet itself.
            return new SpfSetResult<TData>(new ReadOnlySet<TData>(data), default(SpfError));
        }

        public static implicit operator SpfSetResult<TData>(ReadOnlySet<TData> data)
        {
            return new SpfSetResult<TData>(data, default(SpfError));
        }

        public static implicit operator bool(SpfSetResult<TData> data)
        {
            return data.HasValue;
        }
    }

    public struct SpfSetResult<TData, TErrorCode>
    {
        public readonly bool HasValue;
        public readonly IReadOnlySet<TData> Value;
        public readonly SpfError<TErrorCode> ErrorInfo;

        public SpfSetResult(IReadOnlySet<TData> value, SpfError<TErrorCode> errorInfo)
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        /// <summary>
        /// The typed form has no conversion from a warning or a bare error code, so such values
        /// must first become SpfError&lt;TErrorCode&gt;, because C# does not chain user-defined
        /// conversions.
        /// </summary>
        public static implicit operator SpfSetResult<TData, TErrorCode>(SpfError<TErrorCode> erroInfo)
        {
            return new SpfSetResult<TData, TErrorCode>(null, erroInfo);
        }

        public static implicit operator SpfSetResult<TData, TErrorCode>(HashSet<TData> data)
        {
            return new SpfSetResult<TData, TErrorCode>(new ReadOnlySet<TData>(data), default(SpfError<TErrorCode>));
        }

        public static implicit operator SpfSetResult<TData, TErrorCode>(ReadOnlySet<TData> data)
        {
            return new SpfSetResult<TData, TErrorCode>(data, default(SpfError<TErrorCode>));
        }

        public static implicit operator bool(SpfSetResult<TData, TErrorCode> data)
        {
            return data.HasValue;
        }
    }
}
