/*
 * Turns clicks in an RFF report into map tracks and charts for a unit. HandleInteraction splits
 * the clicked object's text on ';' and lower-cases the first part as the action. Under one lock,
 * it sends "showgraph" to AddCharts and "showchart" to the string-based AddTrack. Both parse a
 * unit id and a period, and both end in the shared AddTrack that requests the track. The _tracks
 * and _charts lists remember what each report has requested, keyed by report id, unit id and
 * period, so a repeated click reuses the earlier request. HandleReportClosing removes a report's
 * tracks from the tracks model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreReports.Rff;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rff
{
    public class RffInteractionHandler : IReportInteractionHandler
    {
        /// <summary>
        /// Guards _tracks and _charts; HandleInteraction and HandleReportClosing hold it for all of
        /// their work on the lists.
        /// </summary>
        private readonly object _locker;
        /// <summary>
        /// One entry per requested track; its Track stays null until the asynchronous track request
        /// completes.
        /// </summary>
        private readonly List<ReportTrack> _tracks;
        /// <summary>
        /// One entry per charts request, kept so that the same request can be sent again when the
        /// same link is clicked again.
        /// </summary>
        private readonly List<ReportCharts> _charts;

        public RffInteractionHandler()
        {
            _locker = new object();
            _tracks = new List<ReportTrack>();
            _charts = new List<ReportCharts>();
        }

        public void HandleInteraction(ReportInteractionContext context, object interactionObject)
        {
            if (context == null)
                return;

            if (interactionObject == null)
                return;

            var value = interactionObject.ToString();

            if (string.IsNullOrEmpty(value))
                return;

            var tagValues = value.Split(';');
            if (tagValues.Length == 0)
                return;

            // Actions match case-insensitively, so "ShowGraph" and "showgraph" both go to
            // AddCharts; any other action is ignored.
            var action = tagValues[0].ToLower();

            lock (_locker)
            {
                switch (action)
                {
                    case "showgraph":
                    {
                        AddCharts(context, tagValues);
                        break;
                    }
                    case "showchart":
                    {
                        AddTrack(context, tagValues);
                        break;
                    }
                }
            }
        }

        public void HandleReportClosing(ReportInteractionContext context)
        {
            if (context == null)
                return;

            var reportId = context.ReportId;

            lock (_locker)
            {
                // ToList copies the matching entries first, because removing from _tracks while
                // enumerating it directly would throw. Entries whose track has not loaded yet are
                // dropped without a model call. Only tracks are cleared here; _charts keeps its
                // entries.
                foreach (var track in _tracks.Where(track => track.ReportId == reportId).ToList())
                {
                    if (track.Track != null)
                        TracksModel.Instance.RemoveTrack(track.Track);

                    _tracks.Remove(track);
                }
            }
        }

        private void AddTrack(ReportInteractionContext context, IList<string> tagValues)
        {
            if (context == null)
                return;

            var reportId = context.ReportId;

            // The expected layout is action;?;unitId;begin;end, and the part at index 1 is not
            // read. For example, "showchart;x;42;<begin>;<end>" asks for unit 42.
            if (tagValues.Count < 5)
                return;

            int unitId;
            if (!int.TryParse(tagValues[2], out unitId))
                return;

            DateTime beginDateTime;
            if (!DateTime.TryParse(tagValues[3], out beginDateTime))
                return;

            DateTime endDateTime;
            if (!DateTime.TryParse(tagValues[4], out endDateTime))
                return;

            // DateTime.MinValue and DateTime.MaxValue act as open bounds and are replaced by the
            // report request's own period begin and end.
            if (beginDateTime == DateTime.MinValue)
                beginDateTime = context.ReportRequest.Period.Begin;

            if (endDateTime == DateTime.MaxValue)
                endDateTime = context.ReportRequest.Period.End;

            var period = new DateTimeRange(beginDateTime, endDateTime);

            // A match needs the same report, unit and period. A cancelled track is dropped and
            // requested afresh. A live one is made visible and shown again instead of requesting a
            // duplicate. If the match is still loading (Track null), a new request is made.
            var existedTrack = _tracks.FirstOrDefault(
                track => track != null && track.ReportId == reportId && track.UnitId == unitId && track.Period.Equals(period));

            if (existedTrack != null && existedTrack.Track != null)
            {
                if (existedTrack.Track.IsCancelled)
                    _tracks.Remove(existedTrack);
                else
                {
                    existedTrack.Track.DrawOptions.IsVisible = true;
                    TracksModel.Instance.ShowTrackLoaded(existedTrack.Track);
                    return;
                }
            }

            UnitViewModel unit;
            if (!UnitsModel.Instance.TryGetUnit(unitId, out unit) || unit == null)
                return;

            AddTrack(reportId, unit, period);
        }

        /// <summary>
        /// Hides every track this handler has recorded, across all reports, so that only the new
        /// one is visible. It then records the new entry before the request finishes, so a later
        /// lookup can find it. When charts is given, it becomes the track's customization.
        /// </summary>
        private void AddTrack(Guid reportId, UnitViewModel unit, DateTimeRange period, ChartInfo[] charts = null)
        {
            if (unit == null)
                return;

            _tracks.ForEach(t => { if (t.Track != null) t.Track.DrawOptions.IsVisible = false; });

            var reportTrack = new ReportTrack
            {
                ReportId = reportId,
                UnitId = unit.UnitId,
                Period = period
            };

            _tracks.Add(reportTrack);

            var customizationInfo = new TrackCustomizationInfo { Charts = charts };
            var trackRequest = TracksModel.Instance.RequestTrack(unit, period, true, customizationInfo);

            // Track is filled in by the task's continuation; until then the entry exists with a
            // null Track, which is why the other methods check for null.
            trackRequest.ContinueWith(task => reportTrack.Track = task.Result);
        }

        private void AddCharts(ReportInteractionContext context, string[] tagValues)
        {
            var report = context.Report as RffReport;
            if (report == null)
                return;

            var chartCollection = report.Charts;
            if (chartCollection == null)
                return;

            // The expected layout is action;unitId;begin;end, for example
            // "showgraph;42;<begin>;<end>". Unlike showchart, the unit id is at index 1, and
            // MinValue and MaxValue are not replaced by the report period.
            if (tagValues.Length < 4)
                return;

            var reportId = context.ReportId;

            int unitId;
            if (!int.TryParse(tagValues[1], out unitId))
                return;

            DateTime beginDateTime;
            if (!DateTime.TryParse(tagValues[2], out beginDateTime))
                return;

            DateTime endDateTime;
            if (!DateTime.TryParse(tagValues[3], out endDateTime))
                return;

            var period = new DateTimeRange(beginDateTime, endDateTime);

            var unitCharts = GetUnitCharts(chartCollection, unitId, beginDateTime, endDateTime);

            // The same report, unit and period sends the stored request again and returns, so no
            // new track is drawn.
            var existedCharts = _charts.FirstOrDefault(
                chart =>
                        chart.ReportId == reportId && chart.UnitId == unitId && chart.ChartsRequest != null &&
                        chart.ChartsRequest.RequestPeriod.Equals(period));

            if (existedCharts != null)
            {
                ChartsModel.Instance.RequestCharts(existedCharts.ChartsRequest);
                return;
            }

            UnitViewModel unit;
            if (!UnitsModel.Instance.TryGetUnit(unitId, out unit) || unit == null)
                return;

            // Every chart of the unit that falls within the period is switched on in CustomCharts.
            var request = new ChartsRequest()
            {
                RequestPeriod = period,
                CustomCharts = unitCharts.ToDictionary(c => c, c => true),
                Unit = unit,
            };

            var reportCharts = new ReportCharts
            {
                ReportId = reportId,
                UnitId = unitId,
                ChartsRequest = request
            };

            _charts.Add(reportCharts);
            ChartsModel.Instance.RequestCharts(request);

            // Отрисовка трека
            AddTrack(reportId, unit, period, unitCharts);
        }

        /// <summary>
        /// Empties both lists without taking the lock and without removing any tracks from the
        /// tracks model.
        /// </summary>
        public void Clear()
        {
            _tracks.Clear();
            _charts.Clear();
        }

        /// <summary>
        /// Keeps the unit's charts whose range lies wholly inside begin..end, bounds included. For
        /// a 09:00–12:00 period, a 10:00–12:00 chart is kept and an 08:00–10:00 one is not. A null
        /// collection gives an empty array.
        /// </summary>
        private ChartInfo[] GetUnitCharts(IEnumerable<RffReportUnitChartCollection> chartCollection, int unitId, DateTime beginDateTime, DateTime endDateTime)
        {
            if (chartCollection == null)
                return new ChartInfo[] { };

            return chartCollection.Where(c => c.UnitId == unitId)
                .SelectMany(c => c.Charts)
                .Where(c => c.DateTimeRange.Begin >= beginDateTime && c.DateTimeRange.End <= endDateTime)
                .ToArray();
        }
    }
}
