using System.Collections.Generic;

namespace Scout.Platform.Foundation.Components.Monitoring
{
    /// <summary>
    /// Данные подсистемы для мониторинга.
    /// </summary>
    public sealed class SpfSubsystemMonitoringData
    {
        #region Имя фильтра для журналирования

        /// <summary>
        /// Имя фильтра для журналирования контекста диагностики подсистемы.
        /// </summary>
        public readonly string DiagnosticsScopeName;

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
        public SpfSubsystemMonitoringData(string diagnosticsScopeName, IReadOnlyList<SpfMonitoringParameter> monitoringParameters = null, IReadOnlyList<SpfComponentMonitoringData> components = null)
        {
            // The scope name may be null.
            DiagnosticsScopeName = diagnosticsScopeName;
            // Null lists become empty arrays, while a given list is kept as passed.
            MonitoringParameters = monitoringParameters ?? new SpfMonitoringParameter[0];
            Components = components ?? new SpfComponentMonitoringData[0];
        }

        #endregion
    }
}
