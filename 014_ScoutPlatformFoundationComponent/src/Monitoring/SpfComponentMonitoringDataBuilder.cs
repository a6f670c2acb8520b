namespace Scout.Platform.Foundation.Components.Monitoring
{
    using System.Collections.Generic;
    using System.Linq;

    using Scout.Platform.Foundation.Components.Diagnostics;

    /// <summary>
    /// Строитель для <see cref="SpfComponentMonitoringData"/>.
    /// </summary>
    public class SpfComponentMonitoringDataBuilder
    {
        /// <summary>
        /// The builder owns lists that only grow; nothing is ever removed, deduplicated or
        /// reordered before Build.
        /// </summary>
        private readonly SpfComponentDescription _componentDescription;
        private readonly SpfComponentStatus _status;
        private readonly List<SpfMonitoringParameter> _parameters;
        private readonly List<SpfComponentMonitoringData> _components;
        private readonly string _diagnosticsScopeName;

        public SpfComponentMonitoringDataBuilder(
            string diagnosticsScopeName,
            SpfComponentDescription componentDescription,
            SpfComponentStatus status,
            int? paramsCapacity = null,
            int? componentsCapacity = null)
        {
            _diagnosticsScopeName = diagnosticsScopeName;
            _componentDescription = componentDescription;
            _status = status;
            // A null capacity means the list default; a negative capacity makes the List
            // constructor throw.
            _parameters = paramsCapacity != null ? new List<SpfMonitoringParameter>(paramsCapacity.Value) : new List<SpfMonitoringParameter>();
            _components = componentsCapacity != null ? new List<SpfComponentMonitoringData>(componentsCapacity.Value) : new List<SpfComponentMonitoringData>();
        }

        /// <summary>
        /// Внести состояние компонента в текущий мониторинг.
        /// </summary>
        /// <param name="data">Сосотояние компонента.</param>
        public void Union(SpfComponentMonitoringData data)
        {
            // A null child is ignored, so merging a missing result leaves the builder unchanged.
            if (data == null)
            {
                return;
            }

            // Only the child's parameters and sub-components are copied; its own description and
            // status are dropped, and null entries are skipped.
            foreach (var parameter in data.MonitoringParameters)
            {
                if (parameter != null)
                {
                    _parameters.Add(parameter);
                }
            }

            foreach (var component in data.Components)
            {
                if (component != null)
                {
                    _components.Add(component);
                }
            }
        }

        /// <summary>
        /// Добавить параметр в мониторинг.
        /// </summary>
        /// <param name="name">Название параметра.</param>
        /// <param name="status">Статус компонента.</param>
        /// <typeparam name="TErrorCode">Код ошибки.</typeparam>
        public void AppendParameter<TErrorCode>(string name, SpfComponentStatus<TErrorCode> status)
        {
            // Error and warning are checked separately, so a status reporting both would add two
            // parameters under the same name.
            if (status.HasError)
            {
                this.AppendParameter(name, $"({status.ErrorInfo.ErrorCode}) {status.ErrorInfo.ErrorText}", SpfMonitoringParameterStatus.Error);
            }

            if (status.HasWarning)
            {
                this.AppendParameter(name, $"({status.ErrorInfo.ErrorCode}) {status.ErrorInfo.ErrorText}", SpfMonitoringParameterStatus.Warning);
            }

            // A parameter with an Ok status is added only when neither flag is set, so each call
            // adds at least one parameter.
            if (!status.HasError && !status.HasWarning)
            {
                this.AppendParameter(name, "Норма", SpfMonitoringParameterStatus.Ok);
            }
        }

        /// <summary>
        /// Добавить параметр в мониторинг.
        /// </summary>
        /// <param name="name">Название параметра.</param>
        /// <param name="status">Статус компонента.</param>
        public void AppendParameter(string name, SpfComponentStatus status)
        {
            if (status.HasError)
            {
                // When the error text is null, a fixed label stands in, so the value shown is
                // never null.
                this.AppendParameter(name, status.ErrorInfo.ErrorText ?? "Ошибка", SpfMonitoringParameterStatus.Error);
            }

            if (status.HasWarning)
            {
                this.AppendParameter(name, status.ErrorInfo.ErrorText ?? "Предупреждение", SpfMonitoringParameterStatus.Warning);
            }

            if (!status.HasError && !status.HasWarning)
            {
                this.AppendParameter(name, "Норма", SpfMonitoringParameterStatus.Ok);
            }
        }

        /// <summary>
        /// Добавить параметр в мониторинг.
        /// </summary>
        /// <param name="name">Название параметра.</param>
        /// <param name="value">Значение параметра.</param>
        /// <param name="status">Статус параметра.</param>
        public void AppendParameter(string name, string value, SpfMonitoringParameterStatus status = SpfMonitoringParameterStatus.Neutral)
        {
            // Unlike Union, nothing here checks for null; a null name or value is stored as given.
            _parameters.Add(new SpfMonitoringParameter(name, value, status));
        }

        /// <summary>
        /// Добавить параметр в мониторинг.
        /// </summary>
        /// <param name="parameter">Параметр.</param>
        public void AppendParameter(SpfMonitoringParameter parameter)
        {
            // A null parameter is stored as given, unlike in Union, which skips nulls.
            _parameters.Add(parameter);
        }

        /// <summary>
        /// Добавить в мониторинг состояние дочернего компонента.
        /// </summary>
        /// <param name="component">Данные компонента.</param>
        public void AppendComponent(SpfComponentMonitoringData component)
        {
            _components.Add(component);
        }

        /// <summary>
        /// Конвертировать значение в строку в соответсвии с положеными приставками.
        /// </summary>
        /// <param name="count">Значение</param>
        /// <returns>Конвертированное значение.</returns>
        public string FormatCount(double count)
        {
            // Negatives are not signed here, so any value below 0.01, including a negative one,
            // formats as zero.
            return SpfDiagnosticsFormatHelper.CountToStringWithSuffix(count, false, 2);
        }
        
        /// <summary>
        /// Конвертировать количество байтов в строку в соответсвии с положеными приставками.
        /// </summary>
        /// <param name="count">Количество байтов</param>
        /// <returns>Конвертированное значение.</returns>
        public string FormatByteCount(double count)
        {
            return SpfDiagnosticsFormatHelper.ByteCountToStringWithSuffix(count, false, 2);
        }

        /// <summary>
        /// Построить и вернуть экземпляр мониторинга.
        /// </summary>
        public SpfComponentMonitoringData Build()
        {
            // The lists are copied to arrays, so the built data does not change if the builder
            // keeps being used.
            return new SpfComponentMonitoringData(
                _diagnosticsScopeName,
                _componentDescription,
                _status,
                _parameters.ToArray(),
                _components.ToArray());
        }
    }
}
