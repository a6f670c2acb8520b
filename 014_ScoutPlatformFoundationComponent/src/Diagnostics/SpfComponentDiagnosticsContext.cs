namespace Scout.Platform.Foundation.Components.Diagnostics
{
    using System;
    using System.Collections.Generic;

    using Scout.Platform.Foundation.Components.Monitoring;

    /// <inheritdoc cref="SpfComponentDiagnosticsContext{TErrorCode}"/>
    public class SpfComponentDiagnosticsContext
    {
        private readonly ISpfLogger _logger;

        /// <summary>
        /// Never null after construction; an empty alias means messages are logged without a
        /// prefix.
        /// </summary>
        private readonly string _logAlias;

        /// <summary>
        /// Поле, где _должно_ храниться наименование модуля мониторинга (DiagnosticsScope).
        /// Задается в конструкторе по имени логгера.
        /// </summary>
        public readonly string DiagnosticsScopeName;

        /// <summary>
        /// Статус компонента.
        /// </summary>
        public SpfComponentStatus Status { get; private set; }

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
            _logger = logger;
            this.Status = new SpfComponentStatus();
            // With no logger, the scope name is null, and every builder created from this context
            // carries that null.
            this.DiagnosticsScopeName = logger?.Name;
            // Empty, not null, so CreateLogMessage can check it with IsNullOrEmpty.
            _logAlias = logAlias ?? string.Empty;
        }

        /// <summary>
        /// Создать строитель мониторинга.
        /// </summary>
        /// <param name="componentDescription">Описание компонента.</param>
        /// <param name="status">Статус компонента.</param>
        /// <param name="paramsCapacity">Ёмкость параметров.</param>
        /// <param name="componentsCapacity">Ёмкость дочерних компонентов.</param>
        public SpfComponentMonitoringDataBuilder CreateMonitoringDataBuilder(
            SpfComponentDescription componentDescription,
            SpfComponentStatus status,
            int? paramsCapacity = null,
            int? componentsCapacity = null)
        {
            return new SpfComponentMonitoringDataBuilder(
                this.DiagnosticsScopeName,
                 componentDescription, 
                 status,
                 paramsCapacity: paramsCapacity, 
                 componentsCapacity: componentsCapacity);
        }

        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, только в случае, если агрегируемые контексты <see cref="T:Scout.Platform.Foundation.Components.Diagnostics.SpfComponentStatus"/> содержат ошибку.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext AggregateAndErrorIfAnyError(params SpfComponentStatus[] components)
        {
            return AggregateAndErrorIfAnyError((IReadOnlyList<SpfComponentStatus>)components);
        }

        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, только в случае, если агрегируемые контексты <see cref="T:Scout.Platform.Foundation.Components.Diagnostics.SpfComponentStatus"/> содержат ошибку.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext AggregateAndErrorIfAnyError(IReadOnlyList<SpfComponentStatus> components)
        {
            if (components == null)
            {
                return this;
            }

            // First matching entry wins: the first warning is kept unless a later error replaces
            // it, and the scan stops at the first error.
            var hasWarning = false;
            var hasError = false;
            foreach (var component in components)
            {
                // ErrorInfo is a struct, so a child with no problem shows the default level and
                // matches neither branch.
                var errorInfo = component.ErrorInfo;

                if (errorInfo.ErrorLevel == SpfErrorLevel.Warning)
                {
                    // Later warnings are counted but do not replace the first one.
                    if (!hasWarning)
                    {
                        Status = new SpfComponentStatus(Status.State, errorInfo);
                    }

                    hasWarning = true;
                }
                else if (errorInfo.ErrorLevel == SpfErrorLevel.Error)
                {
                    Status = new SpfComponentStatus(Status.State, errorInfo);
                    hasError = true;
                    break;
                }
            }

            // When every child is clean, or the list is empty, this component's own error or
            // warning is cleared as well.
            if (!hasError && !hasWarning)
            {
                Status = new SpfComponentStatus(Status.State, null);
            }

            return this;
        }


        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, если агрегируемые контексты <see cref="T:Scout.Platform.Foundation.Components.Diagnostics.SpfComponentStatus"/> содержат только ошибки.
        /// Если есть предупреждения, устанавливает их.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext AggregateAndErrorIfAllError(params SpfComponentStatus[] components)
        {
            return AggregateAndErrorIfAllError((IReadOnlyList<SpfComponentStatus>)components);
        }

        /// <summary>
        /// Агрегирует ошибки и пытается выставить актуальную из списка.
        /// Устанавливает ошибкой, если агрегируемые контексты <see cref="T:Scout.Platform.Foundation.Components.Diagnostics.SpfComponentStatus"/> содержат только ошибки.
        /// Если есть предупреждения, устанавливает их.
        /// </summary>
        /// <param name="components">Агрегируемые контексты.</param>
        public SpfComponentDiagnosticsContext AggregateAndErrorIfAllError(IReadOnlyList<SpfComponentStatus> components)
        {
            if (components == null)
            {
                return this;
            }

            // hasLocalError means some problem was found, hasError means an error was found; only
            // the first problem of either kind is taken.
            var hasLocalError = false;
            var hasError = false;
            var hasWarning = false;
            // The result is built in a local and stored only at the end, so Status.State stays the
            // value from before the call.
            SpfComponentStatus thisStatus = Status;
            foreach (var component in components)
            {
                var errorInfo = component.ErrorInfo;

                if (errorInfo.ErrorLevel == SpfErrorLevel.Warning)
                {
                    hasWarning = true;

                    if (!hasLocalError)
                    {
                        thisStatus = new SpfComponentStatus(Status.State, errorInfo);
                        hasLocalError = true;
                    }
                }
                else if (errorInfo.ErrorLevel == SpfErrorLevel.Error && !hasError)
                {
                    // Even an error is stored as a warning for now; it is raised back to an error
                    // only if no child is clean or warned.
                    thisStatus = new SpfComponentStatus(Status.State, (SpfError)new SpfWarning(errorInfo.ErrorText, errorInfo.Exception));
                    hasLocalError = true;
                    hasError = true;
                }
                else if (errorInfo.ErrorLevel != SpfErrorLevel.Error)
                {
                    // Clean children land here; each counts as a reason not to raise to error.
                    hasWarning = true;
                }
            }

            if (hasLocalError)
            {
                // Raised to an error only when every child had an error; for example three errors
                // give an error, while two errors and one clean child give a warning.
                if (!hasWarning)
                {
                    thisStatus = new SpfComponentStatus(
                        state: Status.State,
                        errorInfo: new SpfError(thisStatus.ErrorInfo.ErrorText, thisStatus.ErrorInfo.Exception));
                }

                Status = thisStatus;
            }
            else
            {
                // No problem among the children, or an empty list, clears this component's error.
                Status = new SpfComponentStatus(Status.State, null);
            }

            return this;
        }

        /// <summary>
        /// Установить статус "В процессе запуска".
        /// </summary>
        public SpfComponentDiagnosticsContext ToStarting()
        {
            // Starting and Stopped clear the error; Started and Paused keep it.
            this.Status = new SpfComponentStatus(SpfComponentState.Starting, null);
            return this;
        }

        /// <summary>
        /// Установить статус "Выполняется".
        /// </summary>
        public SpfComponentDiagnosticsContext ToStarted()
        {
            this.Status = new SpfComponentStatus(SpfComponentState.Started, this.Status.ErrorInfo);
            return this;
        }

        /// <summary>
        /// Установить статус "Остановлен"
        /// </summary>
        public SpfComponentDiagnosticsContext ToStopped()
        {
            this.Status = new SpfComponentStatus(SpfComponentState.Stopped, null);
            return this;
        }

        /// <summary>
        /// Установить статус "Приостановлен"
        /// </summary>
        public SpfComponentDiagnosticsContext ToPaused()
        {
            this.Status = new SpfComponentStatus(SpfComponentState.Paused, this.Status.ErrorInfo);
            return this;
        }

        /// <inheritdoc cref="SetError(string, Exception)"/>
        public SpfError SetError(SpfError error)
        {
            // An input at warning level goes the warning route, so it cannot override an existing
            // error.
            if (error.ErrorLevel == SpfErrorLevel.Warning)
            {
                return (SpfError)this.SetWarning(error.ErrorText, error.Exception);
            }

            return this.SetError(error.ErrorText, error.Exception);
        }

        /// <summary>
        /// Установить ошибку.
        /// Если есть ошибки - перезатирает её.
        /// </summary>
        /// <param name="errorText">Текст ошибки.</param>
        /// <param name="exception">Исключение.</param>
        /// <returns>Вернет созданный объект ошибки.</returns>
        public SpfError SetError(string errorText, Exception exception = null)
        {
            // The log line is written before the status changes, so it is written even when an
            // earlier error gets overwritten.
            this.LogDebug(errorText, exception);
            this.Status = new SpfComponentStatus(Status.State, new SpfError(SpfErrorLevel.Error, errorText, exception));
            // The returned error is a new object made from the text and exception, not the one
            // stored in Status.
            return new SpfError(errorText, exception);
        }

        /// <summary>
        /// Установить ошибку с типом уровня предупреждения.
        /// Если есть какие-либо ошибки - выставляет предупреждение, если нет и есть другие предупреждения - перезатирает их.
        /// </summary>
        /// <param name="errorText">Текст предупреждения.</param>
        /// <param name="exception">Исключение.</param>
        /// <returns>Вернет созданный объект предупреждения.</returns>
        public SpfWarning SetWarning(string errorText, Exception exception = null)
        {
            this.LogDebug(errorText, exception);
            // An existing error is kept; a warning only replaces another warning or a clean
            // status, though it is still logged.
            if (!this.HasError)
            {
                this.Status = new SpfComponentStatus(Status.State, new SpfError(SpfErrorLevel.Warning, errorText, exception));
            }

            return new SpfWarning(errorText, exception);
        }

        /// <inheritdoc cref="SetWarning(string, Exception)"/>
        public SpfWarning SetWarning(SpfWarning warning)
        {
            return this.SetWarning(warning.ErrorText, warning.Exception);
        }

        /// <summary>
        /// Сбросить ошибку.
        /// </summary>
        public SpfComponentDiagnosticsContext ResetError()
        {
            this.Status = new SpfComponentStatus(Status.State, null);
            return this;
        }

        /// <summary>
        /// Отправляет дебаг сообщение в лог.
        /// </summary>
        /// <param name="text">Тескт дебаг сообщения.</param>
        /// <param name="exception">Дополнительное исключение</param>
        public SpfError LogDebug(string text, Exception exception = null)
        {
            this._logger?.LogDebug(CreateLogMessage(text), exception);
            return new SpfError(text, exception);
        }

        /// <summary>
        /// Создает и отправляет в лог отладочное сообщение. 
        /// </summary>
        /// <param name="error">Отладочное сообщение.</param>
        public SpfError LogDebug(SpfError error)
        {
            return this.LogDebug(error.ErrorText, error.Exception);
        }

        /// <summary>
        /// Отправляет трейс сообщение в лог.
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        public SpfError LogTrace(string text)
        {
            this._logger?.LogTrace(CreateLogMessage(text), null);
            return new SpfError(text, null);
        }

        /// <summary>
        /// Создать текст сообщения для лога на основе алиаса
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        private string CreateLogMessage(string text)
        {
            // With an alias, a null text becomes an empty message body; without one, the text goes
            // to the logger unchanged, null included.
            return !string.IsNullOrEmpty(_logAlias) ? $"[{_logAlias}] {text ?? string.Empty}" : text;
        }
    }
}
