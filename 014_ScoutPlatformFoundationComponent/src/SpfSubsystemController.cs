/*
 * Owns a set of subsystems and drives them as one component. Registration builds an ordered list
 * plus a lookup dictionary, and validation, start and stop walk that list in order. A periodic
 * maintenance pass, started by TryStart, keeps starting, pausing, resuming and servicing each
 * subsystem. The component's own state and error live in the diagnostics context, which Status
 * reads and Maintenance updates from the per-subsystem results. Subsystems must be registered
 * before TryStart, because TryStart maps each subsystem's dependency list onto registered entries
 * and fails on any dependency that is not registered.
 */
using Scout.Platform.Foundation.Components.Diagnostics;
using Scout.Platform.Foundation.Components.Monitoring;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Контроллер подсистем.
    /// </summary>
    public class SpfSubsystemController
    {
        #region Состояние компонента

        /// <summary>
        /// Состояние компонента.
        /// </summary>
        public SpfComponentStatus Status
        {
            get
            {
                // Nothing is cached here: each read goes to the diagnostics context, so
                // Maintenance sees the state and error left by earlier ToStarting, ToStarted,
                // SetError and ResetError calls.
                return _diagnostics.Status;
            }
        }

        #endregion

        #region Внутренние данные

        /// <summary>
        /// Holds the component state and error flag. Maintenance both reads it through Status and
        /// changes it, so each pass's decisions depend on what earlier passes left here.
        /// </summary>
        private readonly SpfSubsystemDiagnosticsContext _diagnostics;

        #endregion

        #region Состояние подсистемы

        /// <summary>
        /// Per-subsystem bookkeeping. It keeps the raw dependency list given at registration and,
        /// once TryStart has run, those same dependencies mapped to their own entries.
        /// </summary>
        private class SubsystemState
        {
            #region Подсистема

            /// <summary>
            /// Подсистема.
            /// </summary>
            public readonly ISpfSubsystem Subsystem;

            #endregion

            #region Зависимости

            /// <summary>
            /// Зависимости.
            /// </summary>
            public readonly IReadOnlyList<ISpfSubsystem> Dependencies;

            /// <summary>
            /// Необходимые подсистемы (обязательно работающие для работы текущей).
            /// </summary>
            public IReadOnlyList<SubsystemState> RequiredSubsystems;

            #endregion

            #region Конструктор

            public SubsystemState(ISpfSubsystem subsystem, IReadOnlyList<ISpfSubsystem> dependencies)
            {
                Subsystem = subsystem;
                Dependencies = dependencies;
                // Starts empty, so MaintenanceSubsystem treats the subsystem as having no required
                // subsystems until TryStart fills this in.
                RequiredSubsystems = new SubsystemState[0];
                var name = subsystem.Description?.Name;
                // A missing or empty description name falls back to the runtime type name. The
                // quoted result is used only in log and error texts.
                if (string.IsNullOrEmpty(name))
                {
                    name = subsystem.GetType().ToString();
                }
                Title = $"\"{name}\"";
            }

            #endregion

            #region Заголовок подсистемы

            /// <summary>
            /// Заголовок подсистемы для отладки.
            /// </summary>
            public readonly string Title;

            #endregion
        }

        #endregion

        #region Период обслуживания

        /// <summary>
        /// Five seconds when the shorter constructor is used. It is handed to the worker created in
        /// TryStart.
        /// </summary>
        private readonly TimeSpan _maintenancePeriod;

        #endregion

        #region Запущенный обработчик обслуживания

        /// <summary>
        /// Null until the first TryStart creates it; later TryStart calls reuse it. Stop uses a
        /// null-conditional call because TryStart may never have run.
        /// </summary>
        private SpfWorker _maintenanceWorker;

        #endregion

        #region Система логирования, управление которой производит данный интерфейс

        private readonly ISpfLoggingSubsystem _loggingSubsystem;

        #endregion

        #region Описание компонента

        /// <summary>
        /// Описание компонента.
        /// </summary>
        private readonly SpfComponentDescription _componentDescription;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfSubsystemController(SpfComponentDescription componentDescription, ISpfLoggingSubsystem loggingSubsystem)
            : this(componentDescription, loggingSubsystem, TimeSpan.FromSeconds(5))
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfSubsystemController(SpfComponentDescription componentDescription, ISpfLoggingSubsystem loggingSubsystem, TimeSpan maintenancePeriod)
        {
            _componentDescription = componentDescription;
            _loggingSubsystem = loggingSubsystem;
            _maintenancePeriod = maintenancePeriod;

            ISpfLogger subsystemRootLogger = null;
            // Any exception while getting the root logger is swallowed, so the controller is still
            // built and the diagnostics context gets a null logger.
            try
            {
                if(loggingSubsystem != null)
                {
                    subsystemRootLogger= loggingSubsystem.GetRootLogger();
                }
            }
            catch(Exception)
            {
            }

            _diagnostics = new SpfSubsystemDiagnosticsContext(subsystemRootLogger, false);
        }

        #endregion

        #region Данные подсистем

        /// <summary>
        /// The order of this list is the order of validation, starting, maintenance and stopping.
        /// </summary>
        private readonly List<SubsystemState> _subsystems = new List<SubsystemState>();

        #endregion

        #region Словарь для ускорения поиска

        /// <summary>
        /// Used to reject a second registration of the same subsystem and to map dependencies to
        /// their entries in TryStart.
        /// </summary>
        private readonly Dictionary<ISpfSubsystem, SubsystemState> _subsystemDictionary = new Dictionary<ISpfSubsystem, SubsystemState>();

        #endregion

        #region Регистрация подсистемы

        /// <summary>
        /// Регистрация подсистемы.
        /// </summary>
        public SpfResult RegisterSubsystemAfter(ISpfSubsystem subsystem, ISpfSubsystem subsystemBefore, params ISpfSubsystem[] requiredSubsystems)
        {
            return RegisterSubsystemInternal(subsystem, requiredSubsystems, true, subsystemBefore);
        }

        /// <summary>
        /// Регистрация подсистемы.
        /// </summary>
        public SpfResult RegisterSubsystemAfter(ISpfSubsystem subsystem, ISpfSubsystem subsystemBefore, IReadOnlyList<ISpfSubsystem> requiredSubsystems)
        {
            return RegisterSubsystemInternal(subsystem, requiredSubsystems, true, subsystemBefore);
        }

        /// <summary>
        /// Регистрация подсистемы.
        /// </summary>
        public SpfResult RegisterSubsystem(ISpfSubsystem subsystem, params ISpfSubsystem[] requiredSubsystems)
        {
            return RegisterSubsystemInternal(subsystem, requiredSubsystems, false);
        }

        /// <summary>
        /// Регистрация подсистемы.
        /// </summary>
        public SpfResult RegisterSubsystem(ISpfSubsystem subsystem, IReadOnlyList<ISpfSubsystem> requiredSubsystems)
        {
            return RegisterSubsystemInternal(subsystem, requiredSubsystems, false);
        }

        #endregion

        #region Внутренний метод регистрации подсистемы

        private SpfResult RegisterSubsystemInternal(ISpfSubsystem subsystem, IReadOnlyList<ISpfSubsystem> requiredSubsystems, bool findIndex = false, ISpfSubsystem subsystemBefore = null)
        {
            if(subsystem == null)
            {
                // A null subsystem or a repeat registration returns a false result and leaves both
                // collections unchanged.
                return false;
            }

            if(_subsystemDictionary.ContainsKey(subsystem))
            {
                return false;
            }

            var state = new SubsystemState(subsystem, requiredSubsystems ?? new ISpfSubsystem[0]);
            _subsystemDictionary[subsystem] = state;

            if(findIndex)
            {
                SubsystemState subsystemBeforeState;
                // Example: with the list [A, B, C], RegisterSubsystemAfter(D, B) finds index 1 and
                // inserts at 2, giving [A, B, D, C]. If subsystemBefore is null or not registered,
                // index stays -1 and the new entry goes to the front.
                int index = -1;
                if(subsystemBefore != null && _subsystemDictionary.TryGetValue(subsystemBefore, out subsystemBeforeState) && subsystemBeforeState != null)
                {
                    index = _subsystems.IndexOf(subsystemBeforeState);
                }

                _subsystems.Insert(index + 1, state);
            }
            else
            {
                _subsystems.Add(state);
            }

            return true;
        }

        #endregion

        #region Валидация всех подсистем

        /// <summary>
        /// Валидация всех подсистем.
        /// </summary>
        public SpfResult Validate(CancellationToken? cancellation = null)
        {
            var result = true;

            _diagnostics.LogInfo($"Валидация подсистем...");

            int successCount = 0;
            foreach(var subsystemInfo in _subsystems)
            {
                // Cancellation is checked only between subsystems. A request returns false at
                // once, without the summary line, and errors already set on the diagnostics stay
                // set.
                if(cancellation != null)
                {
                    if(cancellation.Value.IsCancellationRequested)
                    {
                        _diagnostics.LogInfo($"Отмена валидации.");
                        return false;
                    }
                }

                var subsystem = subsystemInfo.Subsystem;

                try
                {
                    _diagnostics.LogInfo($"Валидация подсистемы {subsystemInfo.Title}...");
                    // A false result or an exception marks the component with an error, but the
                    // loop continues so every subsystem is checked. The method returns true only
                    // if all of them pass.
                    var validationResult = subsystem.Validate();
                    if(!validationResult)
                    {
                        result = false;
                        _diagnostics.SetError($"Подсистема {subsystemInfo.Title} не валидна.");
                        _diagnostics.LogInfo($"Подсистема {subsystemInfo.Title} не валидна.");
                    }
                    else
                    {
                        _diagnostics.LogInfo($"Подсистема {subsystemInfo.Title} валидна.");
                        successCount += 1;
                    }
                }
                catch(Exception exception)
                {
                    _diagnostics.SetError($"Сбой валидации подсистемы {subsystemInfo.Title}.", exception);
                    _diagnostics.LogInfo($"Сбой валидации подсистемы {subsystemInfo.Title}.");
                    result = false;
                }
            }

            _diagnostics.LogInfo($"Валидация подсистем завершена ({successCount} из {_subsystems.Count} успешно).");
            return result;
        }

        #endregion

        #region Попытка запуска подсистем

        /// <summary>
        /// Попытка запуска подсистем.
        /// </summary>
        public SpfResult TryStart(CancellationToken? cancellation = null)
        {
            _diagnostics.ToStarting();

            foreach(var subsystemInfo in _subsystems)
            {
                // RequiredSubsystems is rebuilt from the raw dependency list on every TryStart,
                // and null dependencies are skipped. A dependency missing from the dictionary is
                // logged and makes TryStart return false before any subsystem is started.
                var list = new List<SubsystemState>(subsystemInfo.Dependencies.Count);

                // Конвертирование необходимых подсистем
                foreach(var dependency in subsystemInfo.Dependencies)
                {
                    if(dependency == null)
                    {
                        continue;
                    }

                    SubsystemState subsystemState;
                    if(!_subsystemDictionary.TryGetValue(dependency, out subsystemState))
                    {
                        _diagnostics.LogError($"Неразрешимая зависимость {subsystemInfo.Subsystem} от {dependency}.", null);
                        return false;
                    }

                    list.Add(subsystemState);
                }

                subsystemInfo.RequiredSubsystems = list;
            }

            _diagnostics.LogInfo($"Запуск подсистем...");

            // Досрочная отмена старта подсистем
            if(cancellation != null)
            {
                if(cancellation.Value.IsCancellationRequested)
                {
                    _diagnostics.LogInfo($"Отмена запуска.");
                    return false;
                }
            }

            // Выполнить первичное обслуживание
            Maintenance();

            // Досрочная отмена обслуживания
            if(cancellation != null)
            {
                if(cancellation.Value.IsCancellationRequested)
                {
                    _diagnostics.LogInfo($"Отмена запуска.");
                    return false;
                }
            }

            // One synchronous maintenance pass has already run above, and the worker repeats it
            // each period. On a repeated TryStart the existing worker is stopped and started again
            // instead of a second one being created.
            if(_maintenanceWorker == null)
            {
                _maintenanceWorker = new SpfWorker(_maintenancePeriod, Maintenance);
            }
            else
            {
                _maintenanceWorker.Stop();
            }

            _maintenanceWorker.Start();

            // The component is marked started whether or not the first pass brought every
            // subsystem up. From then on, passes go through the Started branch of Maintenance,
            // which sets or resets the error from the subsystem results.
            _diagnostics.ToStarted();

            return true;
        }

        #endregion

        #region Остановка подсистем

        /// <summary>
        /// Остановка подсистем.
        /// </summary>
        public void Stop()
        {
            // The worker is stopped first to halt periodic passes. Otherwise the Stopped branch in
            // MaintenanceSubsystem would call TryStart again on subsystems stopped below.
            _maintenanceWorker?.Stop();

            _diagnostics.LogInfo($"Остановка подсистем...");

            int successCount = 0;

            // Subsystems stop in registration order, not in reverse. A Stop that throws is logged,
            // and the loop goes on to the next subsystem.
            foreach(var subsystemInfo in _subsystems)
            {
                try
                {
                    _diagnostics.LogInfo($"Остановка подсистемы {subsystemInfo.Title}...");
                    subsystemInfo.Subsystem.Stop();
                    _diagnostics.LogInfo($"Подсистема {subsystemInfo.Title} успешно остановлена.");
                    successCount += 1;
                }
                catch(Exception exception)
                {
                    _diagnostics.LogError($"Ошибка остановки подсистемы {subsystemInfo.Title}.", exception);
                    _diagnostics.LogInfo($"Ошибка остановки подсистемы {subsystemInfo.Title}.");
                }
            }

            _diagnostics.LogInfo($"Остановка подсистем завершена ({successCount} из {_subsystems.Count} успешно).");
            // After this, any maintenance pass that still runs returns at its first check.
            _diagnostics.ToStopped();
        }

        #endregion

        #region Метод обслуживания

        /// <summary>
        /// Процедура обслуживания.
        /// </summary>
        private void Maintenance()
        {
            try
            {
                // A stopped component is left alone, so neither the worker nor TryStart's first
                // pass restarts subsystems after Stop.
                if(Status.State == SpfComponentState.Stopped)
                {
                    return;
                }

                // The error flag from before this pass is compared with the results below to
                // detect a move from error to normal or from normal to error. MaintenanceSubsystem
                // returns true for started and error-free, false for started with an error, and
                // null for not started, paused or waiting on a required subsystem.
                bool allSubsystemsWorksUsually = !Status.HasError;
                bool allSubsystemsNowWorksUsually = true;
                bool needError = false;
                StringBuilder errorInfoBuilder = new StringBuilder();
                foreach(var subsystemState in _subsystems)
                {
                    var maintenanceResult = MaintenanceSubsystem(subsystemState);

                    // Only false results add to the error text. A null result still clears
                    // allSubsystemsNowWorksUsually, so it blocks a reset without raising an error.
                    if(maintenanceResult == false)
                    {
                        needError = true;
                        errorInfoBuilder.AppendLine($"Не работает подсистема {subsystemState.Title}");
                    }

                    if(maintenanceResult != true)
                    {
                        allSubsystemsNowWorksUsually = false;
                    }
                }

                if(Status.State == SpfComponentState.Started)
                {
                    // Example: three subsystems return true, null and false while the component
                    // has no error. needError is set and the error names the third subsystem. A
                    // later pass where all three return true resets it, while a pass with only
                    // true and null results neither sets nor clears the error.
                    if(!allSubsystemsWorksUsually && allSubsystemsNowWorksUsually)
                    {
                        _diagnostics.LogInfo($"Работа в штатном режиме.");
                        _diagnostics.ResetError();
                    }

                    if(allSubsystemsWorksUsually && needError)
                    {
                        _diagnostics.LogInfo($"Аварийный режим.");
                        _diagnostics.LogError(errorInfoBuilder.ToString(), null);
                        _diagnostics.SetError(errorInfoBuilder.ToString());
                    }
                }
                else if(allSubsystemsNowWorksUsually && Status.State == SpfComponentState.Starting)
                {
                    // While starting, the component is switched to Started here only when every
                    // subsystem returned true. Otherwise it stays starting until TryStart marks it
                    // started.
                    _diagnostics.LogInfo($"Все подсистемы запущены. Работа в штатном режиме.");
                    _diagnostics.ResetError()
                        .ToStarted();
                }

            }
            catch(Exception exception)
            {
                // Any exception in the pass is logged at debug level and swallowed, so it never
                // reaches the worker and the next period runs normally.
                _diagnostics.LogDebug("Непредвиденный сбой процедуры обслуживания.", exception);
            }
        }

        /// <summary>
        /// Процедура обслуживания подсистемы.
        /// </summary>
        private bool? MaintenanceSubsystem(SubsystemState subsystemState)
        {
            // Извлечь информацию о подсистеме из ее состояния
            var subsystem = subsystemState.Subsystem;

            // Получить необходимые подсистемы для обработки данной подсистемы
            var requiredSubsystems = subsystemState.RequiredSubsystems;
            // The status read once here drives the pause, resume and start choices below. It is
            // read again after those steps, because they can change it.
            var initialStatus = subsystem.Status;

            // Если есть необходимые подсистемы
            if(requiredSubsystems.Count > 0)
            {
                // Признак, что одна из необходимых подсистем не запущена или неисправна
                bool noRequiredSubsystems = false;

                // Обход необходимых подсистем
                foreach(var requiredSubsystem in requiredSubsystems)
                {
                    // Если для подсистемы задана необходимая подсистема
                    if(requiredSubsystem != null)
                    {
                        // Получить состояние необходимой подсистемы
                        var requiredSubsystemStatus = requiredSubsystem.Subsystem.Status;

                        // Если связанная подсистема не запущена или находится в ошибке
                        if(requiredSubsystemStatus.State != SpfComponentState.Started || requiredSubsystemStatus.HasError)
                        {
                            // Отметить наличие неисправной подсистемы
                            noRequiredSubsystems = true;
                            // One required subsystem that is not started, or that has an error, is
                            // enough to hold this one back.
                            break;
                        }
                    }
                }

                // Если требуется приостановка работы данной системы из-за ошибки одной из необходимых систем
                if(noRequiredSubsystems)
                {
                    // Если подсистема работает
                    if(initialStatus.State == SpfComponentState.Started)
                    {
                        // Поставить ее на паузу
                        subsystem.TryPause();
                    }

                    // The subsystem is paused only if it was running, and it is skipped for this
                    // pass. Maintenance counts null as "not normal" but not as an error.
                    return null;
                }

                // Иначе возобновить работу подсистемы
                if(initialStatus.State == SpfComponentState.Paused)
                {
                    // After a resume, initialStatus still holds Paused, so neither start branch
                    // below runs. The re-read further down picks up the new state.
                    subsystem.TryResume();
                }
            }

            // Если подсистема не запущена
            if(initialStatus.State == SpfComponentState.Unknown)
            {
                _diagnostics.LogInfo($"Запуск подсистемы {subsystemState.Title}...");

                try
                {
                    // A subsystem in the Unknown state gets its first start here. A false return
                    // and an exception are both logged as errors.
                    if(subsystem.TryStart())
                    {
                        _diagnostics.LogInfo($"Подсистема {subsystemState.Title} успешно запущена.");
                    }
                    else
                    {
                        _diagnostics.LogError($"Сбой запуска подсистемы {subsystemState.Title}.");
                        _diagnostics.LogInfo($"Сбой запуска подсистемы {subsystemState.Title}.");
                    }
                }
                catch(Exception exception)
                {
                    _diagnostics.LogError($"Сбой запуска подсистемы {subsystemState.Title}.", exception);
                    _diagnostics.LogInfo($"Сбой запуска подсистемы {subsystemState.Title}.");
                }
            }

            // Если подсистема остановлена - перезапустить ее
            if(initialStatus.State == SpfComponentState.Stopped)
            {
                _diagnostics.LogInfo($"Запуск подсистемы {subsystemState.Title}...");

                try
                {
                    // A stopped subsystem is restarted on every pass. Failures are logged only at
                    // debug level, so a subsystem that keeps failing to restart adds no error
                    // entries each period.
                    if(subsystem.TryStart())
                    {
                        _diagnostics.LogInfo($"Подсистема {subsystemState.Title} успешно перезапущена.");
                    }
                    else
                    {
                        _diagnostics.LogDebug($"Сбой перезапуска подсистемы {subsystemState.Title}.");
                    }
                }
                catch(Exception exception)
                {
                    _diagnostics.LogDebug($"Сбой перезапуска подсистемы {subsystemState.Title}.", exception);
                }
            }

            initialStatus = subsystem.Status;
            // Subsystems that are still starting get Maintenance too; any other state returns null
            // without servicing.
            if(initialStatus.State != SpfComponentState.Started &&
               initialStatus.State != SpfComponentState.Starting)
            {
                return null;
            }

            // Обслуживание подсистемы
            try
            {
                subsystem.Maintenance();
            }
            catch(Exception exception)
            {
                _diagnostics.LogDebug($"Сбой обслуживания подсистемы {subsystemState.Title}.", exception);
            }

            var postMaintenanceStatus = subsystem.Status;
            // Only a subsystem that is Started after its own Maintenance counts. One still
            // starting returns null.
            if(postMaintenanceStatus.State != SpfComponentState.Started)
            {
                return null;
            }

            // Comparing the error flag before and after Maintenance logs a recovery or a new
            // failure once, when it changes, and not on every pass.
            if(initialStatus.HasError && !postMaintenanceStatus.HasError)
            {
                _diagnostics.LogInfo($"Подсистема {subsystemState.Title} восстановлена.");
            }

            if(!initialStatus.HasError && postMaintenanceStatus.HasError)
            {
                _diagnostics.LogError($"Сбой подсистемы {subsystemState.Title}.");
            }

            // Example: a stopped subsystem that restarts, reaches Started and has no error after
            // Maintenance returns true. If Maintenance left an error it returns false, and the
            // controller then names it in its error text.
            return !postMaintenanceStatus.HasError;
        }

        #endregion

        #region Получить данные мониторинга

        /// <summary>
        /// Получить данные мониторинга компонента.
        /// </summary>
        public SpfComponentMonitoringData GetMonitoringData()
        {
            // The component entry carries this controller's description and current Status. Each
            // subsystem becomes one child entry.
            SpfComponentMonitoringDataBuilder builder = new SpfComponentMonitoringDataBuilder(_diagnostics.DiagnosticsScopeName, _componentDescription, Status);

            foreach(var subsystem in _subsystems)
            {
                try
                {
                    // A subsystem that returns null data is left out of the result rather than
                    // shown as empty.
                    var subsystemData = subsystem.Subsystem.GetMonitoringData();

                    if(subsystemData == null)
                    {
                        continue;
                    }

                    // The subsystem data carries no description or status, so both are read from
                    // the subsystem itself while its parameters and children are reused.
                    var subsystemSpfData = new SpfComponentMonitoringData(subsystemData.DiagnosticsScopeName, subsystem.Subsystem.Description, subsystem.Subsystem.Status, subsystemData.MonitoringParameters, subsystemData.Components);
                    builder.AppendComponent(subsystemSpfData);
                }
                catch(Exception exception)
                {
                    // A subsystem whose data collection throws is logged at debug level and left
                    // out, and the others are still collected.
                    _diagnostics.LogDebug($"Ошибка сбора диагностики подсистемы {subsystem.Title}.", exception);
                }
            }

            return builder.Build();
        }

        #endregion

        #region Создать логгер

        /// <summary>
        /// Создать логгер.
        /// </summary>
        public ISpfLogger CreateLogger(string logName)
        {
            // The field is copied to a local, and any exception from the logging subsystem is
            // swallowed.
            var loggingSubsystem = _loggingSubsystem;
            if(loggingSubsystem != null)
            {
                try
                {
                    var logger = loggingSubsystem.CreateLogger(logName);
                    return logger;
                }
                catch(Exception)
                {
                }
            }

            // Null is returned both when no logging subsystem was given and when creating the
            // logger threw, so callers must handle a null logger.
            return null;
        }

        #endregion
    }
}
