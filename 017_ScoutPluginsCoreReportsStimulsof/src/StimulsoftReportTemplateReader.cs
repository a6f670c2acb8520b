/*
 * Reads a Stimulsoft report template, given as bytes or as an embedded resource of this assembly,
 * and works out which statistics types it uses so that matching report settings can be produced.
 * The template is loaded on the first GetCustomReportSettings call and then kept in _stiReport, so
 * the source must be set with a UseBody overload beforehand. Detection matches component texts,
 * data source names and chart columns against the short names from
 * CustomReportStatisticsController. CustomReportTemplateSettingsConverter then turns the resulting
 * ids into settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Scout.Plugins.Core.Reports.CustomReports;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Chart;
using System.Linq;
using System.Reflection;

namespace Scout.Plugins.Core.Reports.Stimulsoft
{
    /// <summary>
    /// Читатель шаблонов отчета.
    /// </summary>
    public class StimulsoftReportTemplateReader : IReportTemplateReader
    {
        private byte[] _body;
        private string _resourceName;
        private StiReport _stiReport;

        /// <summary>
        /// Метод для получения контента из базы данных файла.
        /// </summary>
        /// <param name="reportTemplateBody">Конетент.</param>
        public IReportTemplateReader UseBody(byte[] reportTemplateBody)
        {
            _body = reportTemplateBody;
            return this;
        }

        /// <summary>
        /// Метод для получения шаблона отчета.
        /// </summary>
        /// <param name="resourceName">Шаблон.</param>
        public IReportTemplateReader UseBody(string resourceName)
        {
            if(string.IsNullOrEmpty(resourceName))
                throw new ArgumentNullException($"{nameof(resourceName)}");
            // Clearing the bytes lets the resource name be used when the report is loaded.
            _body = null;
            _resourceName = resourceName;
            return this;
        }

        /// <summary>
        /// Метод для чтения текущего файла.
        /// </summary>
        /// <param name="resourceName">Имя файла.</param>
        /// <returns>Бинарный массив.</returns>
        private byte[] GetReportTemplateBody(string resourceName)
        {
            var currentAssembly = Assembly.GetAssembly(GetType());
            using (Stream inputStream = currentAssembly.GetManifestResourceStream(resourceName))
            {
                var content = ReadStreamAsArray(inputStream);
                return content;
            }
        }

        /// <summary>
        /// Метод для чтения буфера файла.
        /// </summary>
        /// <param name="input">Входной поток.</param>
        /// <returns>Массив байтов.</returns>
        private static byte[] ReadStreamAsArray(Stream input)
        {
            var buffer = new byte[16384];
            using (var ms = new MemoryStream())
            {
                int read;
                // Copies the stream in 16384-byte chunks, writing only the count each Read
                // returned, until Read returns 0.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Интерфейс для получения конфигурации отчета.
        /// </summary>
        /// <returns>Коллекция конфигураций отчетов.</returns>
        public IReadOnlyCollection<ICustomReportSettings> GetCustomReportSettings()
        {
            var statisticsTypes = GetStatisticsType();
            var converter = new CustomReportTemplateSettingsConverter();
            // The converter receives the detected ids, or all registered ids when none were
            // detected.
            return converter.Convert(statisticsTypes);
        }

        /// <summary>
        /// Интерфейс для получения статистических данных отчета.
        /// </summary>
        /// <returns>Список индентификаторов.</returns>
        private List<Guid> GetStatisticsType()
        {
            // The report is loaded only while _stiReport is null and is reused by later calls, so
            // changing the source after the first call does not change the result.
            if (_stiReport == null)
            {
                _stiReport = new StiReport();
                if (_body != null && _body.Length > 0)
                {
                    _stiReport.Load(_body);
                }
                else if (!string.IsNullOrEmpty(_resourceName))
                {
                    _body = GetReportTemplateBody(_resourceName);
                    _stiReport.Load(_body);
                }
            }

            // The short names come from the controller singleton, whose constructor registers one
            // type, movement and parkings, with short name "Rmp".
            var customStatisticsInfo = CustomReportStatisticsController.Instance.GetAllStatisticInfo();
            var result = new List<Guid>();

            // A template without pages yields an empty list rather than the fallback of all
            // registered types below.
            if (_stiReport.Pages.Count == 0)
                return result;
            // Only the top-level components of the first page are scanned.
            var page = _stiReport.Pages[0];
            var components = page.Components;
            var statisticId = Guid.Empty;
            foreach (var component in components)
            {
                if (component is StiText)
                {
                    var text = component as StiText;
                    statisticId = GetStatisticType(text.Text.Value, customStatisticsInfo);
                }
                else if (component is StiDataBand)
                {
                    var dataBand = component as StiDataBand;
                    statisticId = GetStatisticType(dataBand.DataSource.Name, customStatisticsInfo);
                }
                else if (component is StiChart)
                {
                    var chart = component as StiChart;
                    // Only the first series of a chart is inspected, through its value column.
                    if (chart.Series.Count > 0)
                    {
                        var series = chart.Series[0] as StiSeries;
                        statisticId = GetStatisticType(series.ValueDataColumn, customStatisticsInfo);
                    }
                }
                // Each id is added once, in order of first appearance.
                if (statisticId != Guid.Empty && !result.Contains(statisticId))
                {
                    result.Add(statisticId);
                }
            }
            // When no component mentions a registered short name, every registered statistics type
            // is assumed.
            if (result.Count == 0)
            {
                return customStatisticsInfo.Select(s => s.StatisticTypeId).ToList();
            }

            return result;
        }

        /// <summary>
        /// Метод для определения типа статистики по текущей строке.
        /// </summary>
        /// <param name="componentValue">Строка компонента.</param>
        /// <param name="customStatisticsInfo">Список настроек.</param>
        /// <returns>Идентификатор отчета.</returns>
        private Guid GetStatisticType(string componentValue, CustomStatisticsInfo[] customStatisticsInfo)
        {
            foreach (var info in customStatisticsInfo)
            {
                // Matching is by substring, and the first entry in the controller's order wins.
                // For example, a data band over source "Rmp", or a text whose expression mentions
                // Rmp, maps to the movement-and-parkings id.
                if (componentValue.Contains(info.ShortName))
                {
                    return info.StatisticTypeId;
                }
            }
            return Guid.Empty;
        }
    }
}
