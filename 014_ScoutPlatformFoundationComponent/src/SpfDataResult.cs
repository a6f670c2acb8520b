/*
 * Pairs a single reference-typed value with an error record, so methods can return either the
 * object or a failure with plain return statements that rely on implicit conversions. A result has
 * a value exactly when the stored reference is non-null. Conversions back to TData, bool and
 * SpfResult let callers unwrap the object, test for success, or hand the outcome to code that
 * needs only success or failure, which drops the value.
 */
namespace Scout.Platform.Foundation.Components
{
    public struct SpfDataResult<TData>
        where TData : class
    {
        public readonly bool HasValue;
        public readonly TData Value;
        public readonly SpfError ErrorInfo;

        /// <summary>
        /// The default argument is an empty SpfError, so new SpfDataResult&lt;T&gt;(obj) records no
        /// error. Passing null for value gives HasValue false whatever error is passed.
        /// </summary>
        public SpfDataResult(TData value, SpfError errorInfo = new SpfError())
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        public SpfDataResult(SpfError errorInfo)
            : this(null, errorInfo)
        {
        }

        public TData GetValueOrDefault() => HasValue ? Value : null;

        /// <summary>
        /// Falls back to defaultData whenever HasValue is false; for example, a failed result given
        /// x returns x.
        /// </summary>
        public TData GetValueOrDefault(TData defaultData) => HasValue ? (Value ?? defaultData) : defaultData;

        public static implicit operator SpfDataResult<TData>(SpfError erroInfo) =>
            new SpfDataResult<TData>(errorInfo: erroInfo);

        public static implicit operator SpfDataResult<TData>(SpfWarning erroInfo) =>
            new SpfDataResult<TData>(errorInfo: erroInfo);

        public static implicit operator SpfDataResult<TData>(TData data) => new SpfDataResult<TData>(data);

        /// <summary>
        /// Unwraps to the stored object, or to null when there is no value, so assigning a failed
        /// result to a TData variable yields null rather than throwing.
        /// </summary>
        public static implicit operator TData(SpfDataResult<TData> data) => data.HasValue ? data.Value : null;

        public static implicit operator bool(SpfDataResult<TData> data) => data.HasValue;

        /// <summary>
        /// On success any error record stored alongside the value is discarded. On failure,
        /// ErrorInfo converts to an SpfResult whose IsSuccess is false.
        /// </summary>
        public static implicit operator SpfResult(SpfDataResult<TData> data)
        {
            return data.HasValue ? new SpfResult(true, default(SpfError)) : data.ErrorInfo;
        }
    }

    public struct SpfDataResult<TData, TErrorCode>
        where TData : class
    {
        public readonly bool HasValue;
        public readonly TData Value;
        public readonly SpfError<TErrorCode> ErrorInfo;

        public SpfDataResult(TData value, SpfError<TErrorCode> errorInfo = new SpfError<TErrorCode>())
        {
            HasValue = value != null;
            Value = value;
            ErrorInfo = errorInfo;
        }

        public SpfDataResult(SpfError<TErrorCode> errorInfo)
            : this(null, errorInfo)
        {
        }

        public TData GetValueOrDefault() => HasValue ? Value : null;

        public TData GetValueOrDefault(TData defaultData) => HasValue ? (Value ?? defaultData) : defaultData;

        public static implicit operator SpfDataResult<TData, TErrorCode>(SpfError<TErrorCode> erroInfo) =>
            new SpfDataResult<TData, TErrorCode>(errorInfo: erroInfo);

        /// <summary>
        /// Accepts a bare error code through its conversion to SpfError&lt;TErrorCode&gt;, giving a
        /// result with no value.
        /// </summary>
        public static implicit operator SpfDataResult<TData, TErrorCode>(TErrorCode errorCode) =>
            new SpfDataResult<TData, TErrorCode>(errorInfo: errorCode);

        public static implicit operator SpfDataResult<TData, TErrorCode>(TData data) =>
            new SpfDataResult<TData, TErrorCode>(data);

        public static implicit operator TData(SpfDataResult<TData, TErrorCode> data) => data.HasValue ? data.Value : null;

        public static implicit operator bool(SpfDataResult<TData, TErrorCode> data) => data.HasValue;

        public static implicit operator SpfResult<TErrorCode>(SpfDataResult<TData, TErrorCode> data)
        {
            return data.HasValue ? new SpfResult<TErrorCode>(true, default(SpfError<TErrorCode>)) : data.ErrorInfo;
        }
    }
}
