/*
 * Builds a Stimulsoft report from a template, given either as bytes or as a resource embedded in
 * this assembly, and binds statistics objects to it as data sources. Callers set the source with
 * UseBody or UseResourceTemplate and the data with SetReportData, then call Build or
 * BuildBytesArray. The setters only store values. All loading and binding happens at build time,
 * and each Build starts from a fresh StiReport.
 */
using System;
using System.IO;
using System.Linq;
using Scout.Plugins.Core.Reports.CustomReports.Template;
using Scout.Plugins.Core.Reports.DataSourceReports;
using Scout.Plugins.Core.Reports.Stimulsoft.Services;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;

namespace Scout.Plugins.Core.Reports.Stimulsoft
{
    /// <summary>
    /// Строитель стимулсофт отчета.
    /// </summary>
    public class StimulsoftReportTemplateBuilder : IReportTemplateBuilder
    {
        private StiReport _stiReport;
        private string _resourceName;
        private byte[] _body;
        private ICustomReportStatistics[] _statisticsData;

        /// <summary>
        /// Build uses the body instead of the resource whenever the body is non-null, because a
        /// resource name set earlier is not cleared here.
        /// </summary>
        public IReportTemplateBuilder UseBody(byte[] reportTemplateBody)
        {
            _body = reportTemplateBody;
            return this;
        }

        public IReportTemplateBuilder UseResourceTemplate(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                throw new ArgumentNullException($"{nameof(resourceName)}");
            // Clearing the body makes Build fall through to the resource branch.
            _body = null;
            _resourceName = resourceName;
            return this;
        }

        public IReportTemplateBuilder SetReportData(ICustomReportStatistics[] statisticsData)
        {
            _statisticsData = statisticsData;
            return this;
        }

        public object Build()
        {
            _stiReport = new StiReport();

            // A non-null but empty body leaves the report blank, and the resource is not tried.
            if (_body != null)
            {
                if (_body.Length > 0)
                    _stiReport.Load(_body);
            }
            else if (!string.IsNullOrEmpty(_resourceName))
            {
                Load();
            }
            ConfigureReportData();
            return _stiReport;
        }

        /// <summary>
        /// Интерфейс для получения готового шаблона в формате бинарного массива.
        /// </summary>
        /// <returns>Бинарный массив.</returns>
        public byte[] BuildBytesArray()
        {
            var stiReport = Build() as StiReport;
            return stiReport?.SaveToByteArray();
        }

        private void Load()
        {
            var reportResourceBytes = GetReportTemplateBody(_resourceName);
            if (reportResourceBytes != null && reportResourceBytes.Length > 0)
                _stiReport.Load(reportResourceBytes);
        }

        private void ConfigureReportData()
        {
            // The plugin assembly is added to the report's referenced assemblies only if it is not
            // already listed, so repeated builds of a loaded template add no duplicate.
            var references = _stiReport.ReferencedAssemblies.ToList();
            if (!references.Contains("Scout.Plugins.Core"))
            {
                references.Add("Scout.Plugins.Core");
            }
            _stiReport.ReferencedAssemblies = references.ToArray();

            foreach (var statisticsDatum in _statisticsData)
            {
                var statisticsInfo =
                    CustomReportStatisticsController.Instance.GetStatisticInfo(statisticsDatum.StatisticTypeId);
                // Only statistics types known to CustomReportStatisticsController are bound, and
                // others are skipped. The movement-and-parkings type has the short name "Rmp", so
                // its object is registered as data source "Rmp", and both "Rmp" and
                // "Rmp_UnitsError" are restricted from being shown.
                if (statisticsInfo != null)
                {
                    _stiReport.Dictionary.Restrictions.Add($"{statisticsInfo.ShortName}", StiDataType.DataSource, StiRestrictionTypes.DenyShow);
                    _stiReport.Dictionary.Restrictions.Add($"{statisticsInfo.ShortName}_UnitsError", StiDataType.DataSource, StiRestrictionTypes.DenyShow);
                    _stiReport.RegData(statisticsInfo.ShortName, statisticsDatum);
                }
            }

            _stiReport.ConvertNulls = false;
        }

        private byte[] GetReportTemplateBody(string resourceName)
        {
            var currentAssembly = System.Reflection.Assembly.GetAssembly(GetType());
            using (Stream inputStream = currentAssembly.GetManifestResourceStream(resourceName))
            {
                if (inputStream == null)
                    return null;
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
                // Read may return fewer bytes than asked, so each pass writes exactly the count
                // read. For example, a 40000-byte resource is read as 16384, 16384 and 7232 bytes,
                // and then a read of 0 ends the loop.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
