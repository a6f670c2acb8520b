namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Предупреждение (без кода предупреждения).
    /// </summary>
    public struct SpfWarning
    {
        #region Свойство текстового описания ошибки

        /// <summary>
        /// Текстовое описание ошибки.
        /// </summary>
        public readonly string ErrorText;

        #endregion

        #region Свойство исключения

        /// <summary>
        /// Возникшее исключение.
        /// </summary>
        public readonly System.Exception Exception;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор для типичного случая с предупреждением.
        /// </summary>
        public SpfWarning(string errorText, System.Exception exception = null)
        {
            // There is no level field. The level is fixed when converting to SpfError.
            ErrorText = errorText;
            Exception = exception;
        }

        #endregion

        #region Метод добавления префикса

        /// <summary>
        /// Метод добавления префикса.
        /// </summary>
        public SpfWarning AttachPrefix(string prefix)
        {
            // The prefix is not trimmed and null is not replaced. A null ErrorText gives "prefix
            // ".
            return new SpfWarning(prefix + " " + ErrorText, Exception);
        }

        #endregion

        #region Оператор неявного преобразования из предупреждения в ошибку

        /// <summary>
        /// Оператор неявного преобразования из предупреждения в ошибку.
        /// </summary>
        public static implicit operator SpfError(SpfWarning warning)
        {
            // The result always has Warning level.
            return new SpfError(SpfErrorLevel.Warning, warning.ErrorText, warning.Exception);
        }

        #endregion

        #region Оператор неявного преобразования из ошибки в предупреждение

        /// <summary>
        /// Оператор неявного преобразования из ошибки в предупреждение.
        /// </summary>
        public static implicit operator SpfWarning(SpfError error)
        {
            // The level is dropped, so an Error-level SpfError also becomes a warning. Converting
            // it back yields Warning level, not Error.
            return new SpfWarning(error.ErrorText, error.Exception);
        }

        #endregion
    }

    /// <summary>
    /// Предупреждение (с кодом предупреждения).
    /// </summary>
    public struct SpfWarning<TErrorCode>
    {
        #region Свойство кода ошибки

        /// <summary>
        /// Код ошибки.
        /// </summary>
        public readonly TErrorCode ErrorCode;

        #endregion

        #region Свойство текстового описания ошибки

        /// <summary>
        /// Текстовое описание ошибки.
        /// </summary>
        public readonly string ErrorText;

        #endregion

        #region Свойство исключения

        /// <summary>
        /// Возникшее исключение.
        /// </summary>
        public readonly System.Exception Exception;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор для типичного случая с предупреждением.
        /// </summary>
        public SpfWarning(TErrorCode errorCode, string errorText = null, System.Exception exception = null)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
            Exception = exception;
        }

        #endregion

        #region Метод добавления префикса

        /// <summary>
        /// Метод добавления префикса.
        /// </summary>
        public SpfWarning<TErrorCode> AttachPrefix(string prefix)
        {
            // Uses the same text rule as SpfWarning.AttachPrefix.
            return new SpfWarning<TErrorCode>(ErrorCode, prefix + " " + ErrorText, Exception);
        }
        #endregion

        #region Оператор неявного приведения из кода ошибки в структуру a warning

        /// <summary>
        /// Оператор неявного приведения из кода ошибки в структуру a warning.
        /// </summary>
        public static implicit operator SpfWarning<TErrorCode>(TErrorCode errorCode)
        {
            // Lets a bare code be used as a warning with no text.
            return new SpfWarning<TErrorCode>(errorCode);
        }

        #endregion

        #region Оператор неявного преобразования из предупреждения в ошибку

        /// <summary>
        /// Оператор неявного преобразования из предупреждения в ошибку.
        /// </summary>
        public static implicit operator SpfError<TErrorCode>(SpfWarning<TErrorCode> warning)
        {
            // The result always has Warning level, and the code is kept.
            return new SpfError<TErrorCode>(SpfErrorLevel.Warning, warning.ErrorCode, warning.ErrorText, warning.Exception);
        }

        #endregion

        #region Оператор неявного преобразования из ошибки в предупреждение

        /// <summary>
        /// Оператор неявного преобразования из ошибки в предупреждение.
        /// </summary>
        public static implicit operator SpfWarning<TErrorCode>(SpfError<TErrorCode> error)
        {
            // The level is dropped and the code is kept, so an Error becomes a warning.
            return new SpfWarning<TErrorCode>(error.ErrorCode, error.ErrorText, error.Exception);
        }

        #endregion

        #region Метод преобразования предупреждения

        /// <summary>
        /// Метод преобразования предупреждения.
        /// </summary>
        public SpfWarning<TOtherErrorCode> Convert<TOtherErrorCode>(System.Func<TErrorCode, TOtherErrorCode> convertFunc)
        {
            // convertFunc is called once with the current code.
            return new SpfWarning<TOtherErrorCode>(convertFunc(ErrorCode), ErrorText, Exception);
        }

        #endregion
    }
}
