/*
 * Holds an immutable snapshot of one component for monitoring: its scope name, description,
 * status, its own parameters and its child components. The child components are instances of this
 * same type, so the data forms a tree. The constructor replaces missing optional parts with empty
 * values, so readers can walk MonitoringParameters and Components without null checks.
 */
using Scout.Platform.Foundation.Components.Diagnostics;
using System.Collections.Generic;

namespace Scout.Platform.Foundation.Components.Monitoring
{
    /// <summary>
    /// Данные компонента для мониторинга.
    /// </summary>
    public sealed class SpfComponentMonitoringData
    {
        #region Имя фильтра для журналирования

        /// <summary>
        /// Имя фильтра для журналирования контекста диагностики подсистемы.
        /// </summary>
        public readonly string DiagnosticsScopeName;

        #endregion

        #region Описание компонента

        /// <summary>
        /// Описание компонента.
        /// </summary>
        public readonly SpfComponentDescription ComponentDescription;

        #endregion

        #region Состояние контекста

        /// <summary>
        /// Состояние компонента.
        /// </summary>
        public readonly SpfComponentStatus Status;

        #endregion

        #region Массив параметров мониторинга подсистемы

        /// <summary>
        /// Массив параметров мониторинга подсистемы.
        /// </summary>
        public readonly IReadOnlyList<SpfMonitoringParameter> MonitoringParameters;

        #endregion

        #region Массив дочерних компонентов

        /// <summary>
        /// Массив дочерних компонентов.
        /// </summary>
        public readonly IReadOnlyList<SpfComponentMonitoringData> Components;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfComponentMonitoringData(string diagnosticsScopeName, SpfComponentDescription componentDescription, SpfComponentStatus status, IReadOnlyList<SpfMonitoringParameter> monitoringParameters = null, IReadOnlyList<SpfComponentMonitoringData> components = null)
        {
            DiagnosticsScopeName = diagnosticsScopeName;
            // A null description becomes one with an empty name and a null Description, so
            // ComponentDescription is never null. The scope name on the line above gets no such
            // default and may stay null.
            ComponentDescription = componentDescription ?? new SpfComponentDescription(string.Empty);
            Status = status;
            // Null lists become empty arrays. A list that is passed in is stored by reference as
            // given, with no copy and no null-entry filtering.
            MonitoringParameters = monitoringParameters ?? new SpfMonitoringParameter[0];
            Components = components ?? new SpfComponentMonitoringData[0];
        }

        #endregion
    }
}
