/*
 * Turns interaction tags from report output into unit tracks on the map, and removes them when
 * their report closes. HandleInteraction splits the tag on semicolons and, under one lock, routes
 * it by its lowercased first field to the plot-lines path or the scatter-point path. Each path
 * looks for a ReportTrack with the same report, unit and period. A live match is shown again;
 * otherwise every listed track is hidden, a new entry is recorded and TracksModel is asked for the
 * track, which is attached when the request completes. HandleReportClosing drops all entries for
 * one report id and removes their tracks from TracksModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Plugins.Core.CoreReports.Rmp;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rmp
{
    public class RmpInteractionHandler : IReportInteractionHandler
    {
        /// <summary>
        /// Serialises access to _tracks between HandleInteraction and HandleReportClosing.
        /// </summary>
        private readonly object _locker;
        /// <summary>
        /// Holds entries for every report this handler serves, keyed by report id, unit id and
        /// period.
        /// </summary>
        private readonly List<ReportTrack> _tracks;

        public RmpInteractionHandler()
        {
            _locker = new object();
            _tracks = new List<ReportTrack>();
        }

        public void HandleInteraction(ReportInteractionContext context, object interactionObject)
        {
            if (context == null) return;
            if (context.Report == null) return;
            if (interactionObject == null) return;

            var tagString = interactionObject.ToString();
            if (string.IsNullOrEmpty(tagString)) return;

            var tagValues = tagString.Split(';');
            if (tagValues.Length == 0) return;

            var tagKind = tagValues[0].ToLower();

            lock (_locker)
            {
                // Only the first field picks the handler, and tag kinds matching neither case are
                // ignored.
                switch (tagKind)
                {
                    case CoreRmpTagKind.PlotLines:
                        AddTrack(context, tagValues);
                        break;
                    case CoreRmpTagKind.ScatterPoint:
                        AddPoint(context, tagValues);
                        break;
                }
            }
        }

        /// <summary>
        /// A null context is ignored; otherwise all entries with this report id are dropped.
        /// </summary>
        public void HandleReportClosing(ReportInteractionContext context)
        {
            if (context == null)
                return;

            lock (_locker)
            {
                // The matches are copied with ToList because removing from _tracks while
                // enumerating a live Where query over it would throw.
                var tracks = _tracks.Where(track => track.ReportId == context.ReportId).ToList();

                foreach (var reportTrack in tracks)
                {
                    // An entry whose request has not completed yet has no Track, so it is dropped
                    // from the list without a TracksModel call.
                    if (reportTrack.Track != null)
                        TracksModel.Instance.RemoveTrack(reportTrack.Track);

                    _tracks.Remove(reportTrack);
                }
            }
        }

        /// <summary>
        /// Plot-lines tags need at least five fields: field 2 is the unit id, and fields 3 and 4
        /// are the begin and end; any field that fails to parse drops the interaction.
        /// </summary>
        private void AddTrack(ReportInteractionContext context, string[] tagValues)
        {
            var reportId = context.ReportId;

            if (tagValues.Length < 5)
                return;

            if (!int.TryParse(tagValues[2], out var unitId))
                return;

            if (!DateTime.TryParse(tagValues[3], out var begin))
                return;

            if (!DateTime.TryParse(tagValues[4], out var end))
                return;

            // DateTime.MinValue as begin and DateTime.MaxValue as end stand for the report's own
            // period bounds, taken from the request.
            if (begin == DateTime.MinValue)
                begin = context.ReportRequest.Period.Begin;

            if (end == DateTime.MaxValue)
                end = context.ReportRequest.Period.End;

            // This check runs after the substitution, so it only rejects an end that was literally
            // the minimum value.
            if (end == DateTime.MinValue)
                return;

            var period = new DateTimeRange(begin, end);
            var track = _tracks.FirstOrDefault(x => x != null && x.ReportId == reportId && x.UnitId == unitId && (x.Period.Equals(period)));

            // A matching entry with a cancelled track is discarded and requested again, while a
            // live one is made visible and shown without a new request.
            if (track != null && track.Track != null)
            {
                if (track.Track.IsCancelled)
                {
                    _tracks.Remove(track);
                }
                else
                {
                    track.Track.DrawOptions.IsVisible = true;
                    TracksModel.Instance.ShowTrackLoaded(track.Track);
                    return;
                }
            }

            // Unknown unit ids are ignored.
            if (!UnitsModel.Instance.TryGetUnit(unitId, out var unit) || unit == null)
                return;

            AddTrack(reportId, unit, period);
        }

        /// <summary>
        /// Hides every listed track, whatever its report, so only the newly requested track is
        /// visible.
        /// </summary>
        private void AddTrack(Guid reportId, UnitViewModel unit, DateTimeRange period)
        {
            if (unit == null) return;

            _tracks.ForEach(t =>
            {
                if (t.Track != null)
                    t.Track.DrawOptions.IsVisible = false;
            });

            var reportTrack = new ReportTrack()
            {
                ReportId = reportId,
                UnitId = unit.UnitId,
                Period = period
            };

            // The entry is added before the request completes, so until the continuation runs,
            // lookups and closing see it with a null Track.
            _tracks.Add(reportTrack);

            TracksModel.Instance.RequestTrack(unit, period, true).ContinueWith(task =>
            {
                reportTrack.Track = task.Result;
            });
        }

        /// <summary>
        /// Scatter-point tags need at least five fields: field 1 is the unit id, field 2 is the
        /// timestamp, and fields 3 and 4 must parse as doubles or the point is ignored.
        /// </summary>
        private void AddPoint(ReportInteractionContext context, string[] tagValues)
        {
            if (context == null)
                return;

            var reportId = context.ReportId;
            if (tagValues == null) return;
            if (tagValues.Length < 5) return;

            if (!int.TryParse(tagValues[1], out var unitId))
                return;

            if (!DateTime.TryParse(tagValues[2], out var dateTime))
                return;

            if (!double.TryParse(tagValues[3], out var x))
                return;
            if (!double.TryParse(tagValues[4], out var y))
                return;

            // The track spans one minute either side of the point, for example 10:15 gives 10:14
            // to 10:16, so clicking the same point again matches this key and reuses the track.
            var period = new DateTimeRange(dateTime.AddMinutes(-1), dateTime.AddMinutes(1));
            var track = _tracks.FirstOrDefault(t => t != null && t.ReportId == reportId && t.UnitId == unitId && (t.Period.Equals(period)));

            if (track?.Track != null)
            {
                if (track.Track.IsCancelled)
                {
                    _tracks.Remove(track);
                }
                else
                {
                    if (track.Track.DrawOptions != null)
                        track.Track.DrawOptions.IsVisible = true;
                    TracksModel.Instance.ShowTrackLoaded(track.Track);
                    return;
                }
            }

            if (!UnitsModel.Instance.TryGetUnit(unitId, out var unit) || unit == null) return;

            // The marker pins the clicked timestamp on the track, and its label is formatted from
            // a resource string with that timestamp.
            var marker = new TrackMarkerInfo() {
                BackgroundColor = Color.FromArgb(255, 255, 182, 42),
                BorderColor = Colors.Black,
                TextColor = Colors.Black,
                Text = String.Format(Properties.Resources.Rmp_MarkerText, dateTime),
                Timestamp = dateTime
            };

            var trackCustomization = new TrackCustomizationInfo() { Markers = new[] { marker } };

            AddTrackWithPoint(reportId, unit, period, trackCustomization);
        }

        /// <summary>
        /// Works like the unit-and-period AddTrack, but passes the marker customization with the
        /// request and tolerates a null task or draw options.
        /// </summary>
        private void AddTrackWithPoint(Guid reportId, UnitViewModel unit, DateTimeRange period, TrackCustomizationInfo trackCustomization)
        {
            if (unit == null) return;

            _tracks.ForEach(t =>
            {
                if (t?.Track?.DrawOptions != null)
                    t.Track.DrawOptions.IsVisible = false;
            });

            var reportTrack = new ReportTrack()
            {
                ReportId = reportId,
                UnitId = unit.UnitId,
                Period = period
            };

            _tracks.Add(reportTrack);

            TracksModel.Instance.RequestTrack(unit, period, true, trackCustomization)?.ContinueWith(task =>
            {
                reportTrack.Track = task?.Result;
            });
        }

        /// <summary>
        /// Forgets every entry without touching TracksModel, so tracks already shown stay there and
        /// HandleReportClosing can no longer remove them.
        /// </summary>
        public void Clear()
        {
            _tracks.Clear();
        }
    }
}
