/*
 * Carries success or failure, with an optional error record, for operations that return no data.
 * Implicit conversions let a method return true, false, an error, a warning or, in the generic
 * form, an error code. Conversions from errors, warnings and codes all set IsSuccess false. The
 * bool conversion back lets callers test the result directly in an if.
 */
namespace Scout.Platform.Foundation.Components
{
    public struct SpfResult
    {
        public readonly bool IsSuccess;
        public readonly SpfError ErrorInfo;

        public SpfResult(bool isSuccess, SpfError errorInfo)
        {
            IsSuccess = isSuccess;
            ErrorInfo = errorInfo;
        }

        public static implicit operator SpfResult(SpfError errorInfo)
        {
            return new SpfResult(false, errorInfo);
        }

        /// <summary>
        /// A warning counts as a failure here: IsSuccess is false, and the warning is stored
        /// through its conversion to SpfError.
        /// </summary>
        public static implicit operator SpfResult(SpfWarning warningInfo)
        {
            return new SpfResult(false, warningInfo);
        }

        public static implicit operator SpfResult(bool isSuccess)
        {
            return new SpfResult(isSuccess, default(SpfError));
        }

        public static implicit operator bool(SpfResult data)
        {
            return data.IsSuccess;
        }
    }

    public struct SpfResult<TErrorCode>
    {
        public readonly bool IsSuccess;
        public readonly SpfError<TErrorCode> ErrorInfo;

        public SpfResult(bool isSuccess, SpfError<TErrorCode> errorInfo)
        {
            IsSuccess = isSuccess;
            ErrorInfo = errorInfo;
        }

        public static implicit operator SpfResult<TErrorCode>(SpfError<TErrorCode> errorInfo)
        {
            return new SpfResult<TErrorCode>(false, errorInfo);
        }

        public static implicit operator SpfResult<TErrorCode>(SpfWarning<TErrorCode> warningInfo)
        {
            return new SpfResult<TErrorCode>(false, warningInfo);
        }

        public static implicit operator SpfResult<TErrorCode>(TErrorCode errorCode)
        {
            return new SpfResult<TErrorCode>(false, errorCode);
        }

        public static implicit operator SpfResult<TErrorCode>(bool isSuccess)
        {
            return new SpfResult<TErrorCode>(isSuccess, default(SpfError<TErrorCode>));
        }

        /// <summary>
        /// Keeps IsSuccess and converts the typed error record to SpfError, so generic results can
        /// flow into code that expects the untyped form.
        /// </summary>
        public static implicit operator SpfResult(SpfResult<TErrorCode> result)
        {
            return new SpfResult(result.IsSuccess, result.ErrorInfo);
        }

        public static implicit operator bool(SpfResult<TErrorCode> data)
        {
            return data.IsSuccess;
        }
    }
}
