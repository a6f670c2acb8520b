/*
 * Wraps a read-only list together with an error record, so a method can return either data or a
 * failure through implicit conversions from a list, an array, an error, a warning or, in the
 * two-parameter form, a bare error code. Whether a value is present depends only on whether the
 * list reference is non-null, so an empty list still counts as a value. The bool conversion
 * exposes that flag, which lets callers test the result in an if statement before reading Value or
 * ErrorInfo.
 */
using System.Collections.Generic;
using Scout.Platform.Library.Collections;

namespace Scout.Platform.Foundation.Components
{
    public struct SpfCollectionResult<TData>
    {
        /// <summary>
        /// Each constructor sets this from value != null, so a non-null but empty list reports
        /// true.
        /// </summary>
        public readonly bool HasValue;
        public readonly IReadOnlyList<TData> Value;
        public readonly SpfError ErrorInfo;

        /// <summary>
        /// A list and an error can be stored together, and nothing here clears the error when a
        /// list is present.
        /// </summary>
        public SpfCollectionResult(IReadOnlyList<TData> value, SpfError errorInfo)
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        public SpfCollectionResult(IReadOnlyList<TData> value)
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = default(SpfError);
        }

        /// <summary>
        /// Produces a result with no value that carries the error, so a method can simply return
        /// its SpfError.
        /// </summary>
        public static implicit operator SpfCollectionResult<TData>(SpfError erroInfo)
        {
            return new SpfCollectionResult<TData>(null, erroInfo);
        }

        /// <summary>
        /// A warning also yields HasValue false, the same as an error. It is stored through its
        /// conversion to SpfError.
        /// </summary>
        public static implicit operator SpfCollectionResult<TData>(SpfWarning warningInfo)
        {
            return new SpfCollectionResult<TData>(null, warningInfo);
        }

        /// <summary>
        /// A null List gives HasValue false with a default ErrorInfo, which is a failure with no
        /// error details. An empty List gives a success.
        /// </summary>
        public static implicit operator SpfCollectionResult<TData>(List<TData> data)
        {
            return new SpfCollectionResult<TData>(data);
        }

        public static implicit operator SpfCollectionResult<TData>(ReadOnlyList<TData> data)
        {
            return new SpfCollectionResult<TData>(data);
        }

        public static implicit operator SpfCollectionResult<TData>(TData[] data)
        {
            return new SpfCollectionResult<TData>(data);
        }

        /// <summary>
        /// Lets callers write if (result) to test HasValue before reading Value.
        /// </summary>
        public static implicit operator bool(SpfCollectionResult<TData> data)
        {
            return data.HasValue;
        }
    }

    public struct SpfCollectionResult<TData, TErrorCode>
    {
        public readonly bool HasValue;
        public readonly IReadOnlyList<TData> Value;
        public readonly SpfError<TErrorCode> ErrorInfo;

        public SpfCollectionResult(IReadOnlyList<TData> value, SpfError<TErrorCode> errorInfo)
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        public SpfCollectionResult(IReadOnlyList<TData> value)
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = default(SpfError<TErrorCode>);
        }

        /// <summary>
        /// Wraps a bare error code through its conversion to SpfError&lt;TErrorCode&gt;, so return
        /// someCode; yields a result with no value.
        /// </summary>
        public static implicit operator SpfCollectionResult<TData, TErrorCode>(TErrorCode errorCode)
        {
            return new SpfCollectionResult<TData, TErrorCode>(null, errorCode);
        }

        public static implicit operator SpfCollectionResult<TData, TErrorCode>(SpfError<TErrorCode> erroInfo)
        {
            return new SpfCollectionResult<TData, TErrorCode>(null, erroInfo);
        }

        public static implicit operator SpfCollectionResult<TData, TErrorCode>(List<TData> data)
        {
            return new SpfCollectionResult<TData, TErrorCode>(data);
        }

        public static implicit operator SpfCollectionResult<TData, TErrorCode>(ReadOnlyList<TData> data)
        {
            return new SpfCollectionResult<TData, TErrorCode>(data);
        }

        public static implicit operator SpfCollectionResult<TData, TErrorCode>(TData[] data)
        {
            return new SpfCollectionResult<TData, TErrorCode>(data);
        }

        public static implicit operator bool(SpfCollectionResult<TData, TErrorCode> data)
        {
            return data.HasValue;
        }
    }
}
