/*
 * Turns an array of scheduled report tasks into semicolon-separated text: one header row, then one
 * line per task. For each task, the target ids are resolved to display names through the
 * repository that matches the task's target type. Template titles come from the shared report
 * description controller. Enum fields become localized labels through
 * SchedulingReportResourcesHelper. Build only returns the whole text as a string and writes
 * nothing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling.Export;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;
using Scout.Infrastructure.Helpers.Code.Annotations;

namespace Scout.Plugins.Core.Reports.Scheduling.Export
{
    public class ScheduledReportTasksCsvBuilder
    {
        private readonly IUnitsRepository _unitsRepository;
        private readonly IDriversRepository _driversRepository;
        private readonly IScopesRepository _scopesRepository;
        /// <summary>
        /// Taken from the controller's Instance at construction, so every Build call on this
        /// builder reads template titles from that same controller.
        /// </summary>
        private readonly ReportDescriptionController _reportDescriptionController;

        public ScheduledReportTasksCsvBuilder(
            [NotNull] IUnitsRepository unitsRepository, 
            [NotNull] IScopesRepository scopesRepository,
            [NotNull] IDriversRepository driversRepository
            )
        {
            // Each repository is checked up front, so a missing dependency fails when the builder
            // is constructed rather than later inside Build's per-target-type switch.
            if (unitsRepository == null) { throw new ArgumentNullException("unitsRepository"); }
            if (scopesRepository == null) { throw new ArgumentNullException("scopesRepository"); }
            if (driversRepository == null) { throw new ArgumentNullException("driversRepository"); }

            _unitsRepository = unitsRepository;
            _scopesRepository = scopesRepository;
            _driversRepository = driversRepository;
            _reportDescriptionController = ReportDescriptionController.Instance;
        }

        /// <summary>
        /// Expects a non-null array, and an empty array yields only the header row. A task whose
        /// target type is not one of the four handled ones throws, and the rows already built are
        /// lost.
        /// </summary>
        public string Build([NotNull] ScheduledReportTaskDtoV2[] tasks)
        {
            var builder = new StringBuilder();
            InitCsvColumns(builder);

            foreach (var task in tasks)
            {
                // Copied to an array once because the filtering lambdas below call Contains on it
                // for every candidate scope or group.
                var targetIds = task.ReportTargets.TargetIds.ToArray();
                string[] targets;

                switch (task.ReportTargets.ReportTargetInfo.ReportTargetType)
                {
                    case ReportTargetType.Vehicles:
                        {
                            // A null Units list leaves targets null, which is later written as an
                            // empty cell.
                            var units = _unitsRepository.GetUnitPreviews(new ObjectIdsRequest(targetIds)).Units;
                            targets = (units == null) ? null : units.Select(x => x.UnitName).ToArray();
                            break;
                        }

                    case ReportTargetType.Routes:
                        {
                            // Routes are not fetched by id. All scopes available to the current
                            // session's user are loaded and then filtered to the task's ids, so an
                            // id outside that set is dropped from the output.
                            var session = ScoutServerConnection.Instance.CurrentSession;
                            var scopes = _scopesRepository.GetAccountAvailableScopes(session.UserId).Scopes;
                            targets = (scopes == null) ? null : scopes.Where(x => targetIds.Contains(x.ScopeId)).Select(x => x.Name).ToArray();
                            break;
                        }

                    case ReportTargetType.EventLoggerDrivers:
                        {
                            var drivers = _driversRepository.GetDriverPreviews(new ObjectIdsRequest(targetIds)).Drivers;
                            // Trim only strips outer spaces. A driver with no patronymic gives
                            // "Last First" without a trailing space, but an empty first name still
                            // leaves a double space in the middle.
                            targets = (drivers == null) ? null : drivers.Select(x => (x.LastName + " " + x.FirstName + " " + x.PatronymicName).Trim()).ToArray();
                            break;
                        }
                    case ReportTargetType.EventLoggerDriverGroups:
                        {
                            // As with routes, every available group is loaded and then matched to
                            // the target ids by Id.
                            var driverGroups = _driversRepository.GetAvailableDriverGroups().DriversGroupDtos;
                            targets = (driverGroups == null) ? null : driverGroups.Where(x => targetIds.Contains(x.Id)).Select(x => x.Name).ToArray();
                            break;
                        }

                    default:
                        throw new ArgumentException(string.Format("Unknown target type: {0}.", task.ReportTargets.ReportTargetInfo.ReportTargetType));
                }

                // Fields are written in header order, and no value is quoted or escaped.
                builder.Append(task.Name); builder.Append(';');
                builder.Append(SchedulingReportResourcesHelper.ToCsvString(task.ReportTargets.ReportTargetInfo.ReportTargetType)); builder.Append(';');
                // List values are joined with the same semicolon as the columns. A task with three
                // targets fills three cells here and shifts every later field to the right.
                builder.Append(string.Join(";", (targets == null) ? new string[] { } : targets)); builder.Append(';');
                builder.Append(this.GetReportNames(task)); builder.Append(';');
                builder.Append(SchedulingReportResourcesHelper.ToCsvString(task.SchedulingPeriod)); builder.Append(';');
                // Enum.GetName returns null for a value with no named member, and appending null
                // adds nothing, so the cell stays empty.
                builder.Append(Enum.GetName(typeof(ReportRenderFormat), task.OutputFormat)); builder.Append(';');
                // TimeSettings is written as one JSON string rather than split into separate
                // columns.
                builder.Append(JsonConvert.SerializeObject(task.TimeSettings)); builder.Append(';');
                builder.Append(string.Join(";", task.EMails)); builder.Append(';');
                builder.Append(string.Join(";", task.BlindCopyEMails)); builder.Append(Environment.NewLine);
            }

            return builder.ToString();
        }

        private void InitCsvColumns([NotNull]StringBuilder builder)
        {
            // Names nine columns and ends with the platform newline, like every data row.
            builder.Append("Название;Тип отчета;Цели;Шаблоны отчетов;Период;Формат;Настройки;Получатели;Скрытые получатели" + Environment.NewLine);
        }

        /// <summary>
        /// Produces "Title (template name) - source label" for each template and joins them with
        /// semicolons. A template is skipped without error when its report type has no descriptor
        /// or the description or title is null.
        /// </summary>
        private string GetReportNames([NotNull]ScheduledReportTaskDtoV2 task)
        {
            var result = new List<string>(task.Templates.Count);

            foreach (var reportTemplate in task.Templates)
            {
                var template = _reportDescriptionController.GetDescriptor(reportTemplate.ReportTypeId)?.GetReportDescription()?.Title;
                if (template != null)
                {
                    // An unmapped DataSourceType throws from ToCsvString, which aborts the whole
                    // Build call.
                    result.Add(template + " (" + reportTemplate.Name + ") - " + SchedulingReportResourcesHelper.ToCsvString(reportTemplate.DataSourceType));
                }
            }

            return string.Join(";", result);
        }
    }
}
