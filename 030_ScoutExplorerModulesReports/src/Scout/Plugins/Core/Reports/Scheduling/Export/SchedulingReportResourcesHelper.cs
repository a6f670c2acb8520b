/*
 * Extension methods that turn scheduling periods, report data source types and report target types
 * into localized labels for the CSV export. Each label is looked up by key in the Reports module's
 * resources. An unknown period gives an empty string, while an unknown source or target type
 * throws ArgumentException.
 */
using System;
using System.Globalization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Plugins.Core.Reports.Scheduling.Export
{
    public static class SchedulingReportResourcesHelper
    {
        /// <summary>
        /// Lookups use CultureInfo.CurrentCulture at call time, so labels follow the calling
        /// thread's culture. ResourceManager.GetString yields null for a key missing from that
        /// culture and its fallbacks.
        /// </summary>
        private static readonly Func<string, string> GetLocalResource = name => Scout.Explorer.Modules.Reports.Properties.Resources.ResourceManager.GetString(name, CultureInfo.CurrentCulture);
        private static readonly Func<string, string> GetCoreResource = name => Scout.Plugins.Core.Properties.Resources.ResourceManager.GetString(name, CultureInfo.CurrentCulture);

        /// <summary>
        /// Several periods share one label, so the export cannot tell them apart:
        /// OnFirstDaysOfEachMonth prints as Monthly, OnWorkDays as Weekly, and Custom as Urgently.
        /// </summary>
        public static string ToCsvString(this SchedulingPeriod period)
        {
            switch(period)
            {
                case SchedulingPeriod.Monthly:
                case SchedulingPeriod.OnFirstDaysOfEachMonth:
                    return GetLocalResource("Monthly");

                case SchedulingPeriod.Weekly:
                case SchedulingPeriod.OnWorkDays:
                    return GetLocalResource("Weekly");

                case SchedulingPeriod.Custom:
                case SchedulingPeriod.Urgently:
                    return GetLocalResource("Urgently");

                case SchedulingPeriod.Daily:
                    return GetLocalResource("Daily");

                case SchedulingPeriod.Monday:
                    return GetLocalResource("Monday");

                // Unlike the other two converters, an unmapped period does not throw, and Build
                // then writes an empty cell.
                default:
                    return string.Empty;
            }
        }

        public static string ToCsvString(this ReportDataSourceType type)
        {
            switch(type)
            {
                case ReportDataSourceType.Report:
                    return GetLocalResource("ReportTemplate");

                case ReportDataSourceType.Config:
                    return GetLocalResource("ReportConfiguration");

                default:
                    throw new ArgumentException(string.Format("Unknown type of report data source: '{0}'.", type));
            }
        }

        public static string ToCsvString(this ReportTargetType type)
        {
            switch(type)
            {
                case ReportTargetType.Vehicles:
                    return GetLocalResource("VehiclesReport");
                case ReportTargetType.Routes:
                    // Routes use the scope title key, which matches Build resolving route targets
                    // through scopes.
                    return GetLocalResource("ScopeTitle");
                case ReportTargetType.EventLoggerDrivers:
                    return GetLocalResource("DriversReport");
                case ReportTargetType.EventLoggerDriverGroups:
                    return GetLocalResource("GroupsOfDriversReport");
                default:
                    throw new ArgumentException(string.Format("Unknown type of report data source: '{0}'.", type));
            }
        }
    }
}
