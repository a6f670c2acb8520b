/*
 * Describes the custom report type to the reporting framework. It hands back the description given
 * at construction, and it allows the report to be scheduled but not built immediately. It targets
 * many units and offers only statistics as a data source. It also supplies a default settings
 * template built from the description's report type id.
 */
using System;

using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.CustomReports
{
    public class CustomReportDescriptor : IReportDescriptor
    {
        /// <summary>
        /// One collection, built once per descriptor, holding a single Unit target with cardinality
        /// Many; every GetReportTargetInfo call returns this same instance, so callers share it.
        /// </summary>
        private readonly ReportTargetInfoCollection _reportTargetInfos = new ReportTargetInfoCollection(new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many));
        private readonly ReportDescription _reportDescription;

        public CustomReportDescriptor(ReportDescription reportDescription)
        {
            // A null description is rejected here because GetReportDescription and
            // GetReportDefaultTemplate both read it without further checks.
            if (reportDescription == null)
            {
                throw new ArgumentNullException("reportDescription");
            }

            _reportDescription = reportDescription;
        }

        #region Public methods

        /// <summary>
        /// Выдает общую информацию о типе отчета
        /// </summary>
        public ReportDescription GetReportDescription()
        {
            return _reportDescription;
        }

        /// <returns>
        /// true, если доступен для немедленного построения
        /// </returns>
        public bool IsAvailalbleForQuickBuild()
        {
            return false;
        }

        /// <returns>
        /// true, если доступен для планирования
        /// </returns>
        public bool IsAvailalbleForScheduling()
        {
            return true;
        }

        /// <returns>
        /// Информация о цели отчета
        /// </returns>
        public ReportTargetInfoCollection GetReportTargetInfo()
        {
            return _reportTargetInfos;
        }

        /// <returns>
        /// Информация о фильтрах/параметрах/токенах по умолчанию для данного типа отчета
        /// </returns>
        public ReportSettingsTemplate GetReportDefaultTemplate()
        {
            // Определение наборов данных для отчета по умолчанию
            var template = new ReportSettingsTemplate
            {
                Id = _reportDescription.ReportTypeId,
                ReportTypeId = _reportDescription.ReportTypeId,
                Name = Resources.ReportTemplate_DefaultTitle,
                ReportSettings = new CustomReportSettings(new System.Collections.Generic.List<ICustomReportSettings>()),
                ReportColumns = new ReportColumnCollection()
            };

            // Each call builds a new template whose Id and ReportTypeId both equal the
            // description's ReportTypeId, with an empty settings list and an empty column
            // collection, so one caller's changes do not reach another's template.
            return template;
        }

        public System.Collections.Generic.IReadOnlyList<ReportDataSourceType> GetAvailableSourceTypes()
        {
            // A new list is made on each call and holds only the Statistics source type.
            return new System.Collections.ObjectModel.ReadOnlyList<ReportDataSourceType>(new[] { ReportDataSourceType.Statistics });
        }

        #endregion
    }
}
