namespace Scout.Platform.Foundation.Components.Diagnostics
{
    using System;
    using System.Collections.Generic;

    using Scout.Platform.Foundation.Components.Monitoring;

    /// <summary>
    /// Обобщенный класс, реализующий контекст диагностики.
    /// Класс является частью компонента, контролирует его состояние и проверяет его ошибки при работе,
    /// фиксируя их и выставляя соответсвующий статус компонентуру.
    /// Так же позволяет добавить данный контекст в класс, наслкодующий <see cref="ISpfExposesMonitoring"/>,
    /// который сможет экспозиротвать данную диагностику с помошью отдачи агрегированного Mon-файла диагностике компоненту.
    /// </summary>
    public class SpfComponentDiagnosticsContext<TErrorCode>
    {
        /// <summary>
        /// Same rules as the non-generic context, except that the error code is carried along and
        /// repeated errors or warnings are not logged again.
        /// </summary>
        private readonly ISpfLogger _logger;

        private readonly string _logAlias;

        /// <summary>
        /// Статус компонента.
        /// </summary>
        public SpfComponentStatus<TErrorCode> Status { get; private set; }

        /// <summary>
        /// Признак наличия ошибки.
        /// </summary>
        public bool HasError => Status.HasError;

        /// <summary>
        /// Признак наличия предупреждения.
        /// </summary>
        public bool HasWarning => Status.HasWarning;

        /// <summary>
        /// Создает экземпляр SPF контекста диагностики.
        /// </summary>
        /// <param name="logger">Экземпляр <see cref="ISpfLogger"/></param>
        /// <param name="logAlias">Алиас к записям логов и предупреждений, от имени этого компонента.</param>
        public SpfComponentDiagnosticsContext(ISpfLogger logger = null, string logAlias = null)
        {
            // Unlike the non-generic version, this context has no scope name, so it offers no
            // monitoring builder.
            _logger = logger;
            Status = new SpfComponentStatus<TErrorCode>();
            _logAlias = logAlias ?? string.Empty;
        }

        /// <summary>
        /// Установить статус "В процессе запуска"
        /// </summary>
        public SpfComponentDiagnosticsContext<TErrorCode> ToStarting()
        {
            Status = new SpfComponentStatus<TErrorCode>(SpfComponentState.Starting, null);
            return this;
        }

        /// <summary>
        /// Установить статус "Выполняется"
        /// </summary>
        public SpfComponentDiagnosticsContext<TErrorCode> ToStarted()
        {
            Status = new SpfComponentStatus<TErrorCode>(SpfComponentState.Started, Status.ErrorInfo);
            return this;
        }

        /// <summary>
        /// Установить статус "Остановлен"
        /// </summary>
        public SpfComponentDiagnosticsContext<TErrorCode> ToStopped()
        {
            Status = new SpfComponentStatus<TErrorCode>(SpfComponentState.Stopped, null);
            return this;
        }


        /// <summary>
        /// Установить статус "Приостановлен"
        /// </summary>
        public SpfComponentDiagnosticsContext<TErrorCode> ToPaused()
        {
            Status = new SpfComponentStatus<TErrorCode>(SpfComponentState.Paused, Status.ErrorInfo);
            return this;
        }


        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, только в случае, если агрегируемые контексты <see cref="SpfComponentStatus{TErrorCode}"/> содержат ошибку.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext<TErrorCode> AggregateAndErrorIfAnyError(params SpfComponentStatus<TErrorCode>[] components)
        {
            return AggregateAndErrorIfAnyError((IReadOnlyList<SpfComponentStatus<TErrorCode>>)components);
        }

        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, только в случае, если агрегируемые контексты <see cref="SpfComponentStatus{TErrorCode}"/> содержат ошибку.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext<TErrorCode> AggregateAndErrorIfAnyError(IReadOnlyList<SpfComponentStatus<TErrorCode>> components)
        {
            if (components == null)
            {
                return this;
            }

            var hasWarning = false;
            var hasError = false;
            foreach (var component in components)
            {
                var errorInfo = component.ErrorInfo;

                // A later warning falls through to the error test and is ignored; the first
                // warning stays until an error replaces it.
                if (errorInfo.ErrorLevel == SpfErrorLevel.Warning && !hasWarning)
                {
                    Status = new SpfComponentStatus<TErrorCode>(Status.State, errorInfo);
                    hasWarning = true;
                }
                else if (errorInfo.ErrorLevel == SpfErrorLevel.Error)
                {
                    Status = new SpfComponentStatus<TErrorCode>(Status.State, errorInfo);
                    hasError = true;
                    break;
                }
            }

            // All clean, or an empty list, clears this component's error.
            if (!hasError && !hasWarning)
            {
                Status = new SpfComponentStatus<TErrorCode>(Status.State, null);
            }
            return this;
        }


        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, если агрегируемые контексты <see cref="SpfComponentStatus{TErrorCode}"/> содержат только ошибки.
        /// Если есть предупреждения, устанавливает их.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext<TErrorCode> AggregateAndErrorIfAllError(params SpfComponentStatus<TErrorCode>[] components)
        {
            return AggregateAndErrorIfAllError((IReadOnlyList<SpfComponentStatus<TErrorCode>>)components);
        }

        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, если агрегируемые контексты <see cref="SpfComponentStatus{TErrorCode}"/> содержат только ошибки.
        /// Если есть предупреждения, устанавливает их.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext<TErrorCode> AggregateAndErrorIfAllError(IReadOnlyList<SpfComponentStatus<TErrorCode>> components)
        {
            if (components == null)
            {
                return this;
            }

            var hasLocalError = false;
            var hasError = false;
            var hasWarning = false;
            // Status.State is read from the field throughout; the result is held in a local and
            // stored only at the end.
            SpfComponentStatus<TErrorCode> thisStatus = Status;
            foreach (var component in components)
            {
                var errorInfo = component.ErrorInfo;

                if (errorInfo.ErrorLevel == SpfErrorLevel.Warning)
                {
                    hasWarning = true;

                    if (!hasLocalError)
                    {
                        thisStatus = new SpfComponentStatus<TErrorCode>(Status.State, errorInfo);
                        hasLocalError = true;
                    }
                }
                else if (errorInfo.ErrorLevel == SpfErrorLevel.Error && !hasError)
                {
                    // The first error is stored as a warning with its code kept, and is raised
                    // back only if no clean or warned child turns up.
                    thisStatus = new SpfComponentStatus<TErrorCode>(Status.State, (SpfError<TErrorCode>)new SpfWarning<TErrorCode>(errorInfo.ErrorCode, errorInfo.ErrorText, errorInfo.Exception));
                    hasLocalError = true;
                    hasError = true;
                }
                else if (errorInfo.ErrorLevel != SpfErrorLevel.Error)
                {
                    hasWarning = true;
                }
            }

            if (hasLocalError)
            {
                // For example, two errors give an error, while one error and one clean child give
                // a warning.
                if (!hasWarning)
                {
                    thisStatus = new SpfComponentStatus<TErrorCode>(Status.State, new SpfError<TErrorCode>(thisStatus.ErrorInfo.ErrorCode, thisStatus.ErrorInfo.ErrorText, thisStatus.ErrorInfo.Exception));
                }
                Status = thisStatus;
            }
            else
            {
                Status = new SpfComponentStatus<TErrorCode>(Status.State, null);
            }

            return this;
        }

        /// <summary>
        /// Установить ошибку с типом уровня ошибки.
        /// Перезатирает предыдущие ошибки или предупреждения, если это не ошибка.
        /// </summary>
        /// <param name="errorCode">Код ошибки.</param>
        /// <param name="errorText">Текст предупреждения.</param>
        /// <param name="exception">Исключение.</param>
        /// <returns>Вернет созданный объект ошибки.</returns>
        public SpfError<TErrorCode> SetError(TErrorCode errorCode, string errorText, Exception exception = null)
        {
            // Only the first error is logged; repeated errors overwrite the status without a new
            // log line.
            if (!HasError)
            {
                LogDebug(errorText, exception);
            }
            Status = new SpfComponentStatus<TErrorCode>(Status.State, new SpfError<TErrorCode>(SpfErrorLevel.Error, errorCode, errorText, exception));
            return new SpfError<TErrorCode>(errorCode, errorText, exception);
        }

        /// <inheritdoc cref="SpfComponentDiagnosticsContext{TErrorCode}.SetError(TErrorCode,string,Exception)"/>
        public SpfError<TErrorCode> SetError(SpfError<TErrorCode> error)
        {
            if (!HasError)
            {
                LogDebug(error.ErrorText, error.Exception);
            }
            // The stored level is always Error, whatever level the argument carries.
            Status = new SpfComponentStatus<TErrorCode>(Status.State, new SpfError<TErrorCode>(SpfErrorLevel.Error, error.ErrorCode, error.ErrorText, error.Exception));
            return error;
        }


        /// <summary>
        /// Установить ошибку с типом уровня предупреждения.
        /// Если есть какие-либо ошибки - выставляет предупреждение, если нет и есть другие предупреждения - перезатирает их.
        /// </summary>
        /// <param name="errorCode">Код предупреждения.</param>
        /// <param name="errorText">Текст предупреждения.</param>
        /// <param name="exception">Искулючение.</param>
        /// <returns>Вернет созданный объект предупреждения.</returns>
        public SpfWarning<TErrorCode> SetWarning(TErrorCode errorCode, string errorText, Exception exception = null)
        {
            if (!HasError)
            {
                // An existing error blocks the warning entirely, both the log line and the status
                // change; a repeated warning replaces the status without logging.
                if (!HasWarning)
                {
                    LogDebug(errorText, exception);
                }
                Status = new SpfComponentStatus<TErrorCode>(Status.State,
                    new SpfError<TErrorCode>(SpfErrorLevel.Warning, errorCode, errorText, exception));
            }
            return new SpfWarning<TErrorCode>(errorCode, errorText, exception);
        }

        /// <summary>
        /// Сбросить ошибку.
        /// </summary>
        public SpfComponentDiagnosticsContext<TErrorCode> ResetError()
        {
            Status = new SpfComponentStatus<TErrorCode>(Status.State, null);
            return this;
        }

        /// <summary>
        /// Отправляет дебаг сообщение в лог.
        /// </summary>
        /// <param name="text">Тескт дебаг сообщения.</param>
        /// <param name="exception">Дополнительное исключение</param>
        public SpfError LogDebug(string text, Exception exception = null)
        {
            _logger?.LogDebug(CreateLogMessage(text), exception);

            return new SpfError(text, exception);
        }

        /// <summary>
        /// Создает и отправляет в лог отладочное сообщение. 
        /// </summary>
        /// <param name="error">Отладочное сообщение.</param>
        public SpfError LogDebug(SpfError error)
        {
            return LogDebug(error.ErrorText, error.Exception);
        }

        /// <summary>
        /// Отправляет трейс сообщение в лог.
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        public SpfError LogTrace(string text)
        {
            _logger?.LogTrace(CreateLogMessage(text), null);

            return new SpfError(text, null);
        }

        /// <summary>
        /// Создать текст сообщения для лога на основе алиаса
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        private string CreateLogMessage(string text)
        {
            return !string.IsNullOrEmpty(_logAlias) ? $"[{_logAlias}] {text ?? string.Empty}" : text;
        }
    }
}
