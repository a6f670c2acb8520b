/*
 * Value-type counterpart of the data result: a nullable input decides whether a value is present,
 * and Value holds a default TData when none was given, so callers must check HasValue rather than
 * Value. Implicit conversions build results from a nullable value, an error or an error code.
 * Converting back to TData? gives null for a result without a value.
 */
namespace Scout.Platform.Foundation.Components
{
    public struct SpfDataStructResult<TData>
        where TData : struct
    {
        public readonly bool HasValue;
        public readonly TData Value;
        public readonly SpfError ErrorInfo;

        public SpfDataStructResult(TData? value, SpfError errorInfo)
        {
            HasValue = value.HasValue;
            // With a null value, Value becomes new TData(), for example 0 for int, so a zero Value
            // alone does not show success.
            Value = value ?? new TData();
            ErrorInfo = errorInfo;
        }

        public static implicit operator SpfDataStructResult<TData>(SpfError erroInfo) =>
            new SpfDataStructResult<TData>(null, erroInfo);

        public static implicit operator SpfDataStructResult<TData>(TData? data) => new SpfDataStructResult<TData>(data, default(SpfError));

        public static implicit operator TData?(SpfDataStructResult<TData> data) => data.HasValue ? new TData?(data.Value) : null;
    }

    public struct SpfDataStructResult<TData, TErrorCode>
        where TData : struct
    {
        public readonly bool HasValue;
        public readonly TData Value;
        public readonly SpfError<TErrorCode> ErrorInfo;

        public SpfDataStructResult(TData? value, SpfError<TErrorCode> errorInfo)
        {
            HasValue = value.HasValue;
            Value = value ?? new TData();
            ErrorInfo = errorInfo;
        }

        public static implicit operator SpfDataStructResult<TData, TErrorCode>(SpfError<TErrorCode> erroInfo) =>
            new SpfDataStructResult<TData, TErrorCode>(null, erroInfo);

        public static implicit operator SpfDataStructResult<TData, TErrorCode>(TErrorCode errorCode) =>
            new SpfDataStructResult<TData, TErrorCode>(null, errorCode);

        /// <summary>
        /// A plain TData is converted to TData? before the constructor runs, so this conversion
        /// always produces HasValue true.
        /// </summary>
        public static implicit operator SpfDataStructResult<TData, TErrorCode>(TData data) =>
            new SpfDataStructResult<TData, TErrorCode>(data, default(SpfError<TErrorCode>));

        public static implicit operator TData?(SpfDataStructResult<TData, TErrorCode> data) => data.HasValue ? new TData?(data.Value) : null;
    }
}
