using System;
using System.Collections.Generic;
using Scout.Platform.Foundation.Components.Monitoring;

namespace Scout.Platform.Foundation.Components.Diagnostics
{
    /// <summary>
    /// Контекст подсистемы для формирования списка параметров мониторинга и для запоминания состояния диагностики подсистемы.
    /// </summary>
    public class SpfSubsystemDiagnosticsContext
    {
        /// <summary>
        /// Префикс мониторинговых параметров подсистемы.
        /// </summary>
        public readonly string DiagnosticsScopeName;
        /// <summary>
        /// Логгер подсистемы.
        /// </summary>
        private readonly ISpfLogger _logger;
        /// <summary>
        /// Признак автоматического логирования об ошибках.
        /// </summary>
        private readonly bool _autoLogging;
        
        /// <summary>
        /// Состояние подсистемы.
        /// </summary>
        public SpfComponentStatus Status { get; private set; }

        /// <summary>
        /// Состояние подсистемы.
        /// </summary>
        public SpfComponentState State => Status.State;
        /// <summary>
        /// Присутствие ошибки подсистемы. 
        /// </summary>
        public bool HasError => Status.HasError;
        /// <summary>
        /// Присутствие предупреждения подсистемы. 
        /// </summary>
        public bool HasWarning => Status.HasWarning;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="logger">Логгер подсистемы.</param>
        /// <param name="autoLogging">Признак автоматического логирования об ошибках.</param>
        public SpfSubsystemDiagnosticsContext(ISpfLogger logger = null, bool autoLogging = true)
        {
            // When false, state changes and aggregation never log on their own; explicit Log*
            // calls still write if a logger is set.
            _autoLogging = autoLogging;
            _logger = logger;
            // Null when no logger is given, so monitoring data built from this context then has a
            // null scope name.
            DiagnosticsScopeName = logger?.Name;

            // Starts with a status built without arguments; its state and error level come from
            // SpfComponentStatus defaults.
            Status = new SpfComponentStatus();
        }

        /// <summary>
        /// Создать билдер для помощи в формировании списка параметров мониторинга подсистемы.
        /// </summary>
        /// <param name="paramsCapacity">Начальная емкость списка статусных параметров.</param>
        /// <param name="componentsCapacity">Начальная емкость списка компонентов.</param>
        /// <returns>Билдер помощи в формировании списка параметров мониторинга подсистемы.</returns>
        public SpfSubsystemMonitoringDataBuilder CreateMonitoringDataBuilder(int? paramsCapacity = null, int? componentsCapacity = null) => 
            new SpfSubsystemMonitoringDataBuilder(DiagnosticsScopeName, paramsCapacity, componentsCapacity);

        /// <summary>
        /// Агрегировать состояния компонентов-элементов подсистемы и перейти в состояние "Ошибка" если хотя бы один компонент находится в состоянии "Ошибка".
        /// </summary>
        /// <param name="components">Список компонентов, общее состояние которых необходимо проверить.</param>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext AggregateAndErrorIfAnyError(params SpfComponentStatus[] components) =>
            AggregateAndErrorIfAnyError((IReadOnlyList<SpfComponentStatus>)components);

        /// <summary>
        /// Агрегировать состояния компонентов-элементов подсистемы и перейти в состояние "Ошибка" если хотя бы один компонент находится в состоянии "Ошибка".
        /// </summary>
        /// <param name="components">Список компонентов, общее состояние которых необходимо проверить.</param>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext AggregateAndErrorIfAnyError(IReadOnlyList<SpfComponentStatus> components)
        {
            //Если список компонентов null, то выходим.
            if (components == null)
                return this;

            //Текущее состояние подсистемы.
            var isError = Status.ErrorInfo.ErrorLevel == SpfErrorLevel.Error;

            // Only the first warning found is copied into Status; later warnings leave it
            // unchanged.
            var hasWarning = false;
            var hasError = false;

            //Перебираем все компоненты.
            foreach (var componentStatus in components)
            {
                var componentError = componentStatus.ErrorInfo;

                //Если встретили предупрерждение, то запоминаем его.
                if (componentError.ErrorLevel == SpfErrorLevel.Warning && !hasWarning)
                {
                    // Status is replaced here before the loop ends, so an error found later in the
                    // same list overwrites this warning.
                    Status = new SpfComponentStatus(Status.State, componentError);
                    hasWarning = true;
                }
                //Если встретили ошибку, то сразу выходим.
                else if (componentError.ErrorLevel == SpfErrorLevel.Error)
                {
                    //Пишем ошибку подсистемы только в том случае, если предыдуще состояние не было ошибкой, что бы избежать спама в лог.
                    if (!isError && _autoLogging)
                        LogError("Отказ подсистемы.");

                    // The first error wins and the loop stops, so errors in later components are
                    // neither copied nor examined.
                    Status = new SpfComponentStatus(Status.State, componentError);
                    hasError = true;
                    break;
                }
            }

            //Состояния текущей подсистемы переводим только если её текущее состояние: без ошибки, либо, если текущая подсистема без ошибки.
            if (!hasError)
            {
                //Если подсистема была в состоянии ошибка, то пишем лог о восстановлении. Сюда попадем, только в том случае, если компоненты все восстановились.
                if (isError && _autoLogging)
                    LogInfo("Подсистема восстановлена.");

                //Если не было предупрерждений, то сбрасываем ошибку подсистемы.
                if (!hasWarning)
                    Status = new SpfComponentStatus(Status.State);
            }

            // An empty list takes the no-error path: a previous error is logged as recovered and
            // the error info is cleared.
            return this;
        }

        /// <summary>
        /// Агрегировать состояния компонентов-элементов подсистемы и перейти в состояние "Ошибка" если все компоненты находится в состоянии "Ошибка".
        /// </summary>
        /// <param name="components">Список компонентов, общее состояние которых необходимо проверить.</param>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext AggregateAndErrorIfAllError(params SpfComponentStatus[] components) =>
            AggregateAndErrorIfAllError((IReadOnlyList<SpfComponentStatus>) components);

        /// <summary>
        /// Агрегировать состояния компонентов-элементов подсистемы и перейти в состояние "Ошибка" если все компоненты находится в состоянии "Ошибка". 
        /// </summary>
        /// <param name="components">Список компонентов, общее состояние которых необходимо проверить.</param>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext AggregateAndErrorIfAllError(IReadOnlyList<SpfComponentStatus> components)
        {
            //Если список компонентов null, то выходим.
            if (components == null)
                return this;

            //Текущее состояние подсистемы.
            var isError = Status.ErrorInfo.ErrorLevel == SpfErrorLevel.Error;

            // Despite its name, this flag is also set by any component that has neither a warning
            // nor an error, so one healthy component keeps the subsystem out of the Error level.
            var hasWarning = false;
            // True once any warning or error has been copied into subsysStatus; it guards the
            // first-warning copy.
            var hasErrorAndWarning = false;
            var hasError = false;

            // Built locally and written to Status only at the end, so readers never see a
            // half-aggregated value.
            SpfComponentStatus subsysStatus = Status;

            //Перебираем все компоненты.
            foreach (var componentStatus in components)
            {
                var componentError = componentStatus.ErrorInfo;

                //Если встретили предупрерждение, то запоминаем его, до тех пор, пока не обнаружен компонент в состоянии ошибки.
                if (componentError.ErrorLevel == SpfErrorLevel.Warning)
                {
                    hasWarning = true;

                    // Only the first warning or first error is kept; whichever of them comes first
                    // in the list wins.
                    if (!hasErrorAndWarning)
                    {
                        subsysStatus = new SpfComponentStatus(Status.State, componentError);
                        hasErrorAndWarning = true;
                    }
                }
                //Если встретили первый компонент в состоянии ошибки, то запоминаем его и формируем предупреждение.
                else if (componentError.ErrorLevel == SpfErrorLevel.Error)
                {
                    if (!hasError)
                    {
                        // The first error is stored as a warning, because one failed component
                        // alone must not fail the subsystem.
                        subsysStatus = new SpfComponentStatus(Status.State, (SpfError)new SpfWarning(componentError.ErrorText, componentError.Exception));
                        hasErrorAndWarning = true;
                        hasError = true;
                    }
                }
                else
                    hasWarning = true;
            }

            //Если встретили предупрерждение или ошибку в одном из компонентов.
            if (hasErrorAndWarning)
            {
                //Состояния текущей подсистемы переводим в "Ошибку" только если все компоненты подсистемы в состоянии "Ошибка".
                if (!hasWarning)
                {
                    //Пишем ошибку подсистемы только в том случае, если предыдуще состояние не было ошибкой, что бы избежать спама в лог.
                    if (!isError && _autoLogging)
                        LogError("Отказ подсистемы.");

                    // Every component is in error, so the downgraded warning is promoted back to
                    // an Error with the same text and exception.
                    subsysStatus = new SpfComponentStatus(Status.State,
                        new SpfError(subsysStatus.ErrorInfo.ErrorText, subsysStatus.ErrorInfo.Exception));
                }

                Status = subsysStatus;
            }
            else
            {
                //Если подсистема была в состоянии ошибка, то пишем лог о восстановлении.
                if (isError && _autoLogging)
                    LogInfo("Подсистема восстановлена.");


                // Reached when no component has a warning or error, including an empty list; the
                // error info is cleared.
                Status = new SpfComponentStatus(Status.State);
            }

            return this;
        }

        /// <summary>
        /// Перевести подсистему в состояние "Запускается".
        /// </summary>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext ToStarting()
        {
            //Пишем лог.
            if (_autoLogging)
                LogInfo("Подсистема запускается...");

            //Переводим подсистему в состояние "Запускается".
            Status = new SpfComponentStatus(SpfComponentState.Starting);

            return this;
        }

        /// <summary>
        /// Перевести подсистему в состояние "Запущена".
        /// </summary>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext ToStarted()
        {
            //Пишем лог.
            if (_autoLogging)
                LogInfo("Подсистема запущена.");

            //Переводим подсистему в состояние "Запущена".
            Status = new SpfComponentStatus(SpfComponentState.Started, Status.ErrorInfo);

            // Starting and stopping clear the error info, while Started and Paused keep the
            // current one.
            return this;
        }

        /// <summary>
        /// Перевести подсистему в состояние "Остановлена".
        /// </summary>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext ToStopped()
        {
            //Пишем лог.
            if (_autoLogging)
                LogInfo("Подсистема остановлена.");

            //Переводим подсистему в состояние "Остановлена".
            Status = new SpfComponentStatus(SpfComponentState.Stopped);

            return this;
        }

        /// <summary>
        /// Перевести подсистему в состояние "Приостановлена".
        /// </summary>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext ToPaused()
        {
            //Пишем лог.
            if (_autoLogging)
                LogInfo("Подсистема приостановлена.");

            //Переводим подсистему в состояние "Приостановлена".
            Status = new SpfComponentStatus(SpfComponentState.Paused, Status.ErrorInfo);

            return this;
        }

        /// <summary>
        /// Присвоить ошибку подсистемы.
        /// </summary>
        /// <param name="errorText">Текст ошибки.</param>
        /// <param name="exception">Объект исключения.</param>
        /// <returns>Присвоенный объект ошибки.</returns>
        public SpfError SetError(string errorText, Exception exception = null)
        {
            // Logging happens only on the first error, so repeated SetError calls do not flood the
            // log; the status is still replaced each time.
            if (!HasError && _autoLogging)
                LogError(errorText, exception);
            
            Status = new SpfComponentStatus(Status.State, new SpfError(SpfErrorLevel.Error, errorText, exception));
            // Returns a new object equal in content to the stored one, not the instance held in
            // Status.
            return new SpfError(errorText, exception);
        }

        /// <summary>
        /// Присвоить ошибку подсистемы.
        /// </summary>
        /// <param name="error">Объект ошибки.</param>
        /// <returns>Присвоенный объект ошибки.</returns>
        public SpfError SetError(SpfError error)
        {
            if (!HasError && _autoLogging)
                LogError(error);

            Status = new SpfComponentStatus(Status.State, error);
            return error;
        }

        /// <summary>
        /// Присвоить предупрерждение подсистемы.
        /// </summary>
        /// <param name="errorText">Текст предупрерждения.</param>
        /// <param name="exception">Объект исключения.</param>
        /// <returns>Присвоенный объект ошибки.</returns>
        public SpfWarning SetWarning(string errorText, Exception exception = null)
        {
            // An existing error always takes priority: the warning is then only returned and
            // neither stored nor logged.
            if (!HasError)
            {
                if (!HasWarning && _autoLogging)
                    LogWarning(errorText, exception);

                Status = new SpfComponentStatus(Status.State, new SpfError(SpfErrorLevel.Warning, errorText, exception));
            }

            return new SpfWarning(errorText, exception);
        }

        /// <summary>
        /// Присвоить предупрерждение подсистемы.
        /// </summary>
        /// <param name="warning">Объект предупрерждения.</param>
        /// <returns>Присвоенный объект предупрерждения.</returns>
        public SpfWarning SetWarning(SpfWarning warning) => SetWarning(warning.ErrorText, warning.Exception);

        /// <summary>
        /// Сбросить состояние ошибок (или состояние ошибка) подсистемы до "Подсистема без ошибок".
        /// </summary>
        /// <returns>Текущий объект контекста диагностики (для построения цепочки вызовов).</returns>
        public SpfSubsystemDiagnosticsContext ResetError()
        {
            // Only a real Error is reported as recovered; clearing a warning is silent.
            if (HasError && Status.ErrorInfo.ErrorLevel == SpfErrorLevel.Error && _autoLogging)
                LogInfo("Подсистема восстановлена.");

            Status = new SpfComponentStatus(Status.State);

            return this;
        }

        /// <summary>
        /// Логировать информационное сообщение.
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        public void LogInfo(string text) => _logger?.LogInfo(text);

        /// <summary>
        /// Логировать ошибку.
        /// </summary>
        /// <param name="text">Текст сообщения ошибки.</param>
        /// <param name="exception">Объект исключения.</param>
        public SpfError LogError(string text, Exception exception = null)
        {
            if (_logger != null)
            {
                // When auto-logging is on, the same text is written at both error and info level.
                _logger.LogError(text);

                if (_autoLogging)
                    _logger.LogInfo(text);

                // The exception goes only to the debug level, so the error line itself carries
                // only the text.
                if (exception != null)
                    _logger.LogDebug(text, exception);
            }

            // These Log* methods return the logged value so a caller can log and return it in one
            // expression.
            return new SpfError(text, exception);
        }

        /// <summary>
        /// Логировать ошибку.
        /// </summary>
        /// <param name="error">Объект ошибки.</param>
        public SpfError LogError(SpfError error) => LogError(error.ErrorText, error.Exception);

        /// <summary>
        /// Логировать предупрерждение.
        /// </summary>
        /// <param name="text">Текст сообщения предупрерждения.</param>
        /// <param name="exception">Объект исключения.</param>
        public SpfWarning LogWarning(string text, Exception exception = null)
        {
            if (_logger != null)
            {
                _logger.LogWarning(text);

                if (exception != null)
                    _logger.LogDebug(text, exception);
            }

            return new SpfWarning(text, exception);
        }

        /// <summary>
        /// Логировать отладочное сообщение.
        /// </summary>
        /// <param name="error">Объект ошибки.</param>
        public SpfError LogDebug(SpfError error) => LogDebug(error.ErrorText, error.Exception);

        /// <summary>
        /// Логировать отладочное сообщение.
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        /// <param name="exception">Объект исключения.</param>
        public SpfError LogDebug(string text, Exception exception = null)
        {
            _logger?.LogDebug(text, exception);
            return new SpfError(text, exception);
        }

        /// <summary>
        /// Логировать трассировочное сообщение.
        /// </summary>
        /// <param name="text">Текст сообщения.</param>
        public SpfError LogTrace(string text)
        {
            _logger?.LogTrace(text);
            // The returned SpfError has no exception and exists only so calls can be chained or
            // returned.
            return new SpfError(text, null);
        }
    }
}
