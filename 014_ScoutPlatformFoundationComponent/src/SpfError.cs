namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Результат с предупреждением и/или ошибкой без кода ошибки.
    /// </summary>
    public struct SpfError
    {
        #region Свойство уровня ошибки

        /// <summary>
        /// Уровень ошибки.
        /// </summary>
        public readonly SpfErrorLevel ErrorLevel;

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
        /// Конструктор общего вида.
        /// </summary>
        public SpfError(SpfErrorLevel errorLevel, string errorText, System.Exception exception = null)
        {
            // As a struct, default(SpfError) has null text, a null exception and the level whose
            // value is zero.
            ErrorLevel = errorLevel;
            ErrorText = errorText;
            Exception = exception;
        }

        /// <summary>
        /// Конструктор для типичного случая с ошибкой.
        /// </summary>
        public SpfError(string errorText, System.Exception exception = null)
            :this(SpfErrorLevel.Error, errorText, exception)
        {
        }

        #endregion

        #region Метод добавления префикса

        /// <summary>
        /// Метод добавления префикса.
        /// </summary>
        public SpfError AttachPrefix(string prefix)
        {
            // A null prefix or text becomes empty, the prefix is trimmed, and one space is added.
            // Example: " Db: " and "timeout" give "Db: timeout", and a null prefix gives "
            // timeout".
            return new SpfError(ErrorLevel, (prefix ?? string.Empty).Trim() + " " + (ErrorText ?? string.Empty), Exception);
        }

        #endregion

        #region Метод добавления префикса

        /// <summary>
        /// Метод добавления префикса.
        /// </summary>
        public SpfError<TErrorCode> AttachPrefix<TErrorCode>(TErrorCode errorCode, string prefix)
        {
            // Uses the same text rule as the other AttachPrefix and also attaches the code.
            return new SpfError<TErrorCode>(ErrorLevel, errorCode, (prefix ?? string.Empty).Trim() + " " + (ErrorText ?? string.Empty), Exception);
        }

        #endregion

        #region Методы преобразования

        /// <summary>
        /// Преобразование в структуру с кодом ошибки.
        /// </summary>
        public SpfError<TErrorCode> WithErrorCode<TErrorCode>(TErrorCode errorCode)
        {
            // Level, text and exception are kept, and only the code is added.
            return new SpfError<TErrorCode>(ErrorLevel, errorCode, ErrorText, Exception);
        }

        #endregion
    }


    /// <summary>
    /// Результат с предупреждением и/или ошибкой и кодом ошибки.
    /// </summary>
    public struct SpfError<TErrorCode>
    {
        #region Свойство уровня ошибки

        /// <summary>
        /// Уровень ошибки.
        /// </summary>
        public readonly SpfErrorLevel ErrorLevel;

        #endregion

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
        /// Конструктор общего вида.
        /// </summary>
        public SpfError(SpfErrorLevel errorLevel, TErrorCode errorCode, string errorText = null, System.Exception exception = null)
        {
            ErrorLevel = errorLevel;
            ErrorCode = errorCode;
            ErrorText = errorText;
            Exception = exception;
        }

        /// <summary>
        /// Конструктор для типичного случая с ошибкой.
        /// </summary>
        public SpfError(TErrorCode errorCode, string errorText = null, System.Exception exception = null)
            : this(SpfErrorLevel.Error, errorCode, errorText, exception)
        {
            ErrorCode = errorCode;
        }

        #endregion

        #region Метод добавления префикса

        /// <summary>
        /// Метод добавления префикса.
        /// </summary>
        public SpfError<TErrorCode> AttachPrefix(string prefix)
        {
            // Unlike the non-generic AttachPrefix, the prefix is not trimmed and null is not
            // replaced. A null prefix gives " text" and a null ErrorText gives "prefix ".
            return new SpfError<TErrorCode>(ErrorLevel, ErrorCode, prefix + " " + ErrorText, Exception);
        }

        #endregion

        #region Оператор неявного приведения из кода ошибки в структуру an error result generic

        /// <summary>
        /// Оператор неявного приведения из кода ошибки в структуру an error result generic.
        /// </summary>
        public static implicit operator SpfError<TErrorCode>(TErrorCode errorCode)
        {
            // Lets a bare code be used as an Error-level error with no text.
            return new SpfError<TErrorCode>(errorCode);
        }

        #endregion

        #region Оператор неявного преобразования из обобщенной структуры в структуру без кода ошибки

        /// <summary>
        /// Оператор неявного преобразования из обобщенной структуры в структуру без кода ошибки.
        /// </summary>
        public static implicit operator SpfError(SpfError<TErrorCode> genericError)
        {
            // The code is dropped, while level, text and exception are kept.
            return new SpfError(genericError.ErrorLevel, genericError.ErrorText, genericError.Exception);
        }

        #endregion

        #region Метод конвертирования кода ошибки

        /// <summary>
        /// Метод конвертирования кода ошибки.
        /// </summary>
        public SpfError<TOtherErrorCode> Convert<TOtherErrorCode>(System.Func<TErrorCode, TOtherErrorCode> convertFunc)
        {
            // convertFunc is called once with the current code, and everything else is kept.
            return new SpfError<TOtherErrorCode>(ErrorLevel, convertFunc(ErrorCode), ErrorText, Exception);
        }

        #endregion

        #region Методы преобразования

        /// <summary>
        /// Преобразование в другую структуру с кодом ошибки.
        /// </summary>
        public SpfError<TOtherErrorCode> WithErrorCode<TOtherErrorCode>(TOtherErrorCode errorCode)
        {
            // Replaces the code and keeps level, text and exception.
            return new SpfError<TOtherErrorCode>(ErrorLevel, errorCode, ErrorText, Exception);
        }

        #endregion
    }
}
