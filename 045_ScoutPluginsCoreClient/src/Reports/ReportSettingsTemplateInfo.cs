/*
 * Named, saved set of report settings and columns for one report type, with optional culture and
 * time zone overrides. Clone makes a copy in which the settings and columns are cloned, while the
 * ids, name and override strings are reused.
 */
using System;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportSettingsTemplateInfo
    {
        public Guid Id { get; private set; }

        public Guid ReportTypeId { get; private set; }

        public String Name { get; private set; }

        public IReportSettings ReportSettings { get; private set; }

        public ReportColumnCollection ReportColumns { get; private set; }

        public string CustomCultureName { get; private set; }
        public string CustomUiCultureName { get; private set; }
        public string CustomTimezoneOlsonId { get; private set; }

        public ReportSettingsTemplateInfo(Guid id, Guid reportTypeId, string name,
            IReportSettings reportSettings, ReportColumnCollection reportColumns,
            string customCultureName = null, string customUiCultureName = null, string customTimezoneOlsonId = null)
        {
            Id = id;
            ReportTypeId = reportTypeId;
            Name = name;
            ReportSettings = reportSettings;
            ReportColumns = reportColumns;
            CustomCultureName = customCultureName;
            CustomUiCultureName = customUiCultureName;
            CustomTimezoneOlsonId = customTimezoneOlsonId;
        }

        /// <summary>
        /// Neither the column step nor the settings step lets an exception escape Clone; a failure
        /// there leaves that part null in the copy instead of aborting. For example, if
        /// ReportSettings.Clone throws, the result has the same Id, Name and columns but null
        /// ReportSettings, and the exception goes to the exception log.
        /// </summary>
        public ReportSettingsTemplateInfo Clone()
        {
            Scout.Plugins.Core.Reports.Settings.ReportColumnCollection clonedColumns = null;
            // Column clone failures are swallowed without logging, so a null ReportColumns in the
            // copy can mean either that there were no columns or that the clone failed.
            try
            {
                clonedColumns = ReportColumns == null ? null : ReportColumns.Clone();
            }
            catch (Exception)
            {
                // ignored
            }

            Scout.Plugins.Core.Reports.Settings.IReportSettings clonedSettings = null;
            try
            {
                clonedSettings = ReportSettings == null ? null : ReportSettings.Clone();
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException(e);
            }            

            // Strings and Guids are immutable, so passing them through does not tie the copy's
            // state to the original.
            return new ReportSettingsTemplateInfo(Id, ReportTypeId, Name, clonedSettings, clonedColumns,
                CustomCultureName, CustomUiCultureName, CustomTimezoneOlsonId);
        }
    }
}
