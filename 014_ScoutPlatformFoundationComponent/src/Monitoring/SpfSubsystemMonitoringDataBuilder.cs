/*
 * Collects monitoring parameters and child component entries for a subsystem into two growing
 * lists, then turns them into an immutable SpfSubsystemMonitoringData. A caller creates it with a
 * scope name, fills it by appending or merging in any order, and calls Build at the end; entries
 * keep insertion order. The status overloads translate a component status into one or more display
 * parameters, and the two format helpers only forward to SpfDiagnosticsFormatHelper without
 * touching the lists.
 */
using Scout.Platform.Foundation.Components.Diagnostics;
using System.Collections.Generic;

namespace Scout.Platform.Foundation.Components.Monitoring
{
    /// <summary>
    /// Построитель данных подсистемы для мониторинга.
    /// </summary>
    public sealed class SpfSubsystemMonitoringDataBuilder
    {
        #region Внутренние поля

        private readonly string _diagnosticsScopeName;
        /// <summary>
        /// Parameters and components accumulate here in call order. Build copies them into new
        /// arrays, so the builder can keep being filled after a Build without changing data already
        /// returned.
        /// </summary>
        private readonly List<SpfMonitoringParameter> _parameters;
        private readonly List<SpfComponentMonitoringData> _components;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfSubsystemMonitoringDataBuilder(string diagnosticsScopeName, int? paramsCapacity = null, int? componentsCapacity = null)
        {
            _diagnosticsScopeName = diagnosticsScopeName;

            // A null capacity gives a list with the default capacity. A value only presizes the
            // list and does not limit how many items can be added.
            _parameters = paramsCapacity != null ? new List<SpfMonitoringParameter>(paramsCapacity.Value) : new List<SpfMonitoringParameter>();
            _components = componentsCapacity != null ? new List<SpfComponentMonitoringData>(componentsCapacity.Value) : new List<SpfComponentMonitoringData>();
        }

        #endregion

        #region Метод объединения информации

        /// <summary>
        /// Метод объединения информации.
        /// </summary>
        public void Union(SpfComponentMonitoringData data)
        {
            // A null source is ignored rather than treated as an error.
            if (data == null)
            {
                return;
            }

            // Only the source's parameters and children are merged; its scope name, description
            // and status are not carried over. Null entries are dropped here, unlike the Append
            // methods, which add whatever they get.
            foreach (var parameterInfo in data.MonitoringParameters)
            {
                if (parameterInfo != null)
                    _parameters.Add(parameterInfo);
            }

            foreach (var componentInfo in data.Components)
            {
                if (componentInfo != null)
                    _components.Add(componentInfo);
            }
        }

        /// <summary>
        /// Метод объединения информации.
        /// </summary>
        public void Union(SpfSubsystemMonitoringData data)
        {
            if (data == null)
            {
                return;
            }

            foreach (var parameterInfo in data.MonitoringParameters)
            {
                if (parameterInfo != null)
                    _parameters.Add(parameterInfo);
            }

            foreach (var componentInfo in data.Components)
            {
                if (componentInfo != null)
                    _components.Add(componentInfo);
            }
        }
        #endregion

        #region Метод добавления параметра

        /// <summary>
        /// Метод добавления параметра.
        /// </summary>
        public void AppendParameter<TErrorCode>(string name, SpfComponentStatus<TErrorCode> status)
        {
            // The three checks are independent, so a status with both an error and a warning adds
            // two parameters under the same name, one Bad and one Warning. Example: error code 5
            // with text "disk full" gives the value "(5) disk full". A status with neither flag
            // gives the literal "Норма" with Ok.
            if (status.HasError)
            {
                AppendParameter(name, $"({status.ErrorInfo.ErrorCode}) {status.ErrorInfo.ErrorText}", SpfMonitoringParameterStatus.Bad);
            }

            if (status.HasWarning)
            {
                AppendParameter(name, $"({status.ErrorInfo.ErrorCode}) {status.ErrorInfo.ErrorText}", SpfMonitoringParameterStatus.Warning);
            }

            if (!status.HasError && !status.HasWarning)
            {
                AppendParameter(name, "Норма", SpfMonitoringParameterStatus.Ok);
            }
        }

        /// <summary>
        /// Метод добавления параметра.
        /// </summary>
        public void AppendParameter(string name, SpfComponentStatus status)
        {
            if (status.HasError)
            {
                // Unlike the generic overload, no code is shown in the value. A null error text
                // falls back to a fixed word per level.
                AppendParameter(name, status.ErrorInfo.ErrorText ?? "Ошибка", SpfMonitoringParameterStatus.Bad);
            }

            if (status.HasWarning)
            {
                AppendParameter(name, status.ErrorInfo.ErrorText ?? "Предупреждение", SpfMonitoringParameterStatus.Warning);
            }

            if (!status.HasError && !status.HasWarning)
            {
                AppendParameter(name, "Норма", SpfMonitoringParameterStatus.Ok);
            }
        }

        /// <summary>
        /// Метод добавления параметра.
        /// </summary>
        public void AppendParameter(string name, string value, SpfMonitoringParameterStatus status = SpfMonitoringParameterStatus.Neutral)
        {
            // The default status is Neutral, for plain values that carry no health meaning.
            _parameters.Add(new SpfMonitoringParameter(name, value, status));
        }

        /// <summary>
        /// Метод добавления параметра.
        /// </summary>
        public void AppendParameter(SpfMonitoringParameter parameter)
        {
            _parameters.Add(parameter);
        }
        #endregion

        #region Метод добавления дочернего компонента

        /// <summary>
        /// Метод добавления дочернего компонента.
        /// </summary>
        public void AppendComponent(SpfComponentMonitoringData component)
        {
            // The component is added as is, including null, and is not merged or checked for
            // duplicates.
            _components.Add(component);
        }

        #endregion

        #region Вспомогательный метод форматирования

        /// <summary>
        /// Метод форматирования величины.
        /// </summary>
        public string FormatCount(double count)
        {
            return SpfDiagnosticsFormatHelper.CountToStringWithSuffix(count, false);
        }

        /// <summary>
        /// Метод форматирования величины в байтах.
        /// </summary>
        public string FormatByteCount(double count)
        {
            return SpfDiagnosticsFormatHelper.ByteCountToStringWithSuffix(count, false);
        }

        #endregion

        #region Завершение построения информации

        /// <summary>
        /// Метод завершения построения информации.
        /// </summary>
        public SpfSubsystemMonitoringData Build()
        {
            // ToArray snapshots both lists, and the scope name comes from the constructor
            // unchanged.
            return new SpfSubsystemMonitoringData(_diagnosticsScopeName, _parameters.ToArray(), _components.ToArray());
        }

        #endregion
    }
}
