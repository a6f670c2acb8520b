namespace Scout.Platform.Foundation.Components.Diagnostics
{
    using System;

    /// <summary>
    /// Статус компонента.
    /// </summary>
    public struct SpfComponentStatus
    {
        /// <summary>
        /// A default instance has the default state and a default error, so both HasError and
        /// HasWarning are false.
        /// </summary>
        public readonly SpfComponentState State;
        public readonly SpfError ErrorInfo;

        /// <summary>
        /// Флаг наличия ошибки.
        /// </summary>
        public bool HasError => ErrorInfo.ErrorLevel == SpfErrorLevel.Error;

        /// <summary>
        /// Флаг наличия предупреждения.
        /// </summary>
        public bool HasWarning => ErrorInfo.ErrorLevel == SpfErrorLevel.Warning;

        /// <summary>
        /// A null or omitted errorInfo becomes the default SpfError, which means no problem; this
        /// is how callers clear an error.
        /// </summary>
        internal SpfComponentStatus(SpfComponentState state, SpfError? errorInfo = null)
        {
            State = state;
            ErrorInfo = errorInfo ?? default(SpfError);
        }
        
        /// <summary>
        /// Создать экземпляр статуса.
        /// </summary>
        /// <param name="state">Состояние компонента.</param>
        public static SpfComponentStatus Create(SpfComponentState state) => new SpfComponentStatus(state, null);

        /// <summary>
        /// Создать экземпляр статуса.
        /// </summary>
        /// <param name="state">Состояние компонента.</param>
        /// <param name="errorInfo">Информация об ошибке.</param>
        public static SpfComponentStatus CreateWithError(SpfComponentState state, SpfError errorInfo) => new SpfComponentStatus(state, errorInfo);

        /// <summary>
        /// Создать экземпляр статуса.
        /// </summary>
        /// <param name="state">Состояние компонента.</param>
        /// <param name="errorText">Текст ошибки.</param>
        public static SpfComponentStatus CreateWithError(SpfComponentState state, string errorText) => new SpfComponentStatus(state, new SpfError(errorText, exception: null));
    }

    /// <summary>
    /// Обобщенный статус компонента.
    /// </summary>
    /// <typeparam name="TErrorCode">Тип кода ошибки компонента.</typeparam>
    public struct SpfComponentStatus<TErrorCode>
    {
        public readonly SpfComponentState State;
        public readonly SpfError<TErrorCode> ErrorInfo;

        /// <summary>
        /// Флаг наличия ошибки.
        /// </summary>
        public bool HasError => ErrorInfo.ErrorLevel == SpfErrorLevel.Error;

        /// <summary>
        /// Флаг наличия предупреждения.
        /// </summary>
        public bool HasWarning => ErrorInfo.ErrorLevel == SpfErrorLevel.Warning;

        /// <summary>
        /// Создать генерик статуса компонента.
        /// </summary>
        /// <param name="state">Состояние компонента.</param>
        /// <param name="errorInfo">Структура ошибки.</param>
        public SpfComponentStatus(SpfComponentState state, SpfError<TErrorCode>? errorInfo)
        {
            State = state;
            // Same rule as the non-generic form: null means the default error, so the flags stay
            // false.
            ErrorInfo = errorInfo ?? default(SpfError<TErrorCode>);
        }

        /// <summary>
        /// Перевести в публичный статус компонента.
        /// </summary>
        /// <param name="genericStatus">Генерик статуса компонента.</param>
        public static implicit operator SpfComponentStatus(SpfComponentStatus<TErrorCode> genericStatus)
        {
            // The error code is lost in this conversion, because the non-generic status has no
            // code.
            return new SpfComponentStatus(genericStatus.State, (SpfError)genericStatus.ErrorInfo);
        }

        /// <summary>
        /// Конвертирует статус с его ошибкой в эквивалентный статус с другим кодом ошибки. Если невозможно,
        /// то придется сконвертировать его в одну из множества "нейтральных" ошибок.
        /// </summary>
        /// <typeparam name="TOtherErrorCode">Код ошибки, который нужно сконвертировать.</typeparam>
        /// <param name="convertFunc">Функция сконвертирования.</param>
        /// <returns>Статус с конвертированной ошибкой.</returns>
        public SpfComponentStatus<TOtherErrorCode> Convert<TOtherErrorCode>(Func<TErrorCode, TOtherErrorCode> convertFunc)
        {
            // The state stays the same; only the error's code goes through convertFunc.
            return new SpfComponentStatus<TOtherErrorCode>(State, this.ErrorInfo.Convert(convertFunc));
        }
    }
}
