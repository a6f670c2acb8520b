/*
 * Turns a clicked report link into a request for a new report. HandleInteraction drops null or
 * empty input, splits the tag on semicolons and takes field 0 as the action. Only "addreport"
 * passes, inside a per-instance lock, to AddReport. AddReport parses the remaining fields and
 * silently ignores the interaction if any field fails to parse. It then queues a one-unit report
 * that reuses the source request's data source, cultures and time zone.
 */
using System;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmps
{
    /// <summary>
    /// The RMPS report interaction handler.
    /// </summary>
    public class RmpsInteractionHandler : IReportInteractionHandler
    {
        /// <summary>
        /// Per-instance lock, so concurrent interactions on one handler check the action and queue
        /// reports one at a time.
        /// </summary>
        private readonly object _locker;

        /// <summary>
        /// Initializes a new instance of the <see cref="RmpsInteractionHandler"/> class.
        /// </summary>
        public RmpsInteractionHandler()
        {
            _locker = new object();
        }

        /// <summary>
        /// Handles the interaction.
        /// </summary>
        /// <param name="context">The report interaction context.</param>
        /// <param name="interactionObject">The interaction object.</param>
        public void HandleInteraction(ReportInteractionContext context, Object interactionObject)
        {
            if (context == null)
            {
                return;
            }

            IReport reportData = context.Report;

            if (reportData == null)
            {
                return;
            }

            if (interactionObject == null)
            {
                return;
            }

            var stringObject = interactionObject.ToString();

            if (string.IsNullOrEmpty(stringObject))
            {
                return;
            }

            // Expected layout, e.g. "AddReport;<guid>;42;<from>;<to>": action, report guid, unit
            // id, range start, range end.
            string[] tagValues = stringObject.Split(';');

            if (tagValues.Length == 0)
            {
                return;
            }

            // Lowercasing makes the action match regardless of case, so "AddReport" and
            // "ADDREPORT" both become "addreport".
            var action = tagValues[0].ToLower();

            lock (_locker)
            {
                if (action != "addreport")
                {
                    return;
                }

                AddReport(context, tagValues);
            }
        }

        private void AddReport(ReportInteractionContext context, string[] tagValues)
        {
            if (context == null || context.ReportRequest == null)
            {
                return;
            }

            // Fewer than five fields means a value is missing; fields after index 4 are ignored.
            if (tagValues.Length < 5 || context == null)
            {
                return;
            }

            if (!Guid.TryParse(tagValues[1], out Guid reportGuid))
            {
                return;
            }

            if (!int.TryParse(tagValues[2], out int objectId))
            {
                return;
            }

            // Both bounds are parsed with the current culture's date format, so the tag text must
            // match it.
            if (!DateTime.TryParse(tagValues[3], out DateTime from))
            {
                return;
            }

            if (!DateTime.TryParse(tagValues[4], out DateTime to))
            {
                return;
            }

            IReportSettings reportSettings = null;
            ReportColumnCollection reportColumns = null;

            // With no descriptor or no default template, settings and columns stay null and the
            // request is still sent.
            IReportDescriptor reportDescriptor = ReportDescriptionController.Instance.GetDescriptor(reportGuid);

            if (reportDescriptor != null)
            {
                var defaultTemplate = reportDescriptor.GetReportDefaultTemplate();
                if (defaultTemplate != null)
                {
                    reportSettings = defaultTemplate.ReportSettings;
                    reportColumns = defaultTemplate.ReportColumns;
                }
            }

            // Targets exactly one unit, objectId, over from–to, and copies data source, cultures
            // and time zone from the originating request so the new report matches it.
            var newReportRequest = new ReportRequestInfo(reportGuid, new Infrastructure.DateTimeRange(from, to), new ReportTargetCollection(new ReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.One), new[] { objectId }), reportSettings, reportColumns, context.ReportRequest.DataSourceType, context.ReportRequest.CustomCultureName, context.ReportRequest.CustomUiCultureName, context.ReportRequest.CustomTimezoneOlsonId);

            ReportsModel.Instance.RequestReport(newReportRequest, null);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
        }


        /// <summary>
        /// Handles the report being closed.
        /// </summary>
        /// <param name="context">The report interaction context.</param>
        public void HandleReportClosing(ReportInteractionContext context)
        {

        }

    }
}
