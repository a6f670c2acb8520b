/*
 * Turns clicks on report elements into map tracks. A tag string such as "event;..." or
 * "intervention;..." is split on semicolons and dispatched under a lock. It is then parsed into a
 * unit id and a time range, and either re-shows a matching track that has already loaded or
 * requests a new one from TracksModel. Each request is recorded as a ReportTrack keyed by report
 * id, unit id and period, and its Track is filled in when the request task completes. Closing a
 * report removes that report's loaded tracks from TracksModel and forgets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rdm
{
	public class RdmInteractionHandler : IReportInteractionHandler
    {
		/// <summary>
		/// Guards _tracks; the public entry points take it, and the private helpers assume the
		/// caller already holds it.
		/// </summary>
		private readonly object _locker;
		/// <summary>
		/// Entries are added before their track finishes loading, so Track may still be null.
		/// </summary>
		private readonly List<ReportTrack> _tracks;

		public RdmInteractionHandler()
		{
			_locker = new object();
			_tracks = new List<ReportTrack>();
		}

        public void HandleInteraction(ReportInteractionContext context, object interactionObject)
        {
            if (context?.Report == null)
            {
                return;
            }

            if (interactionObject == null)
            {
                return;
            }

            // The tag comes from the object's ToString, so any object whose text follows the
            // semicolon layout is accepted.
            var tag = interactionObject.ToString();

            if (string.IsNullOrEmpty(tag))
            {
                return;
            }

            var tagValues = tag.Split(';');

            if (tagValues.Length == 0)
            {
                return;
            }

            // The first field picks the action case-insensitively, e.g. "Event;12;..." is handled
            // as "event"; any other function is ignored.
            var function = tagValues[0]?.ToLower();

            lock (_locker)
            {
                switch (function)
                {
                    case "intervention":
                        AddTrack(context, tagValues);
                        break;
                    case "event":
                        AddPoint(context, tagValues);
                        break;
                    default:
                        break;
                }
            }
        }

        public void HandleReportClosing(ReportInteractionContext context)
		{
            if (context == null)
            {
                return;
            }

            // ToList snapshots the matching entries so _tracks can be modified inside the loop
            // without breaking the enumeration.
            lock (_locker)
            {
                // removing my tracks on close
                foreach (var track in _tracks.Where(track => track?.ReportId == context.ReportId).ToList())
                {
                    // An entry whose track hasn't loaded yet is only dropped from the list, since
                    // nothing was handed to TracksModel to remove.
                    if (track.Track != null)
                    {
                        TracksModel.Instance.RemoveTrack(track.Track);  
                    }
                    
                    _tracks.Remove(track);
                }
            }
        }

        /// <summary>
        /// Expects at least five fields: the function, a unit id, a point time, then two numbers.
        /// Any missing or unparsable field ends the call without effect.
        /// </summary>
        private void AddPoint(ReportInteractionContext context, string[] tagValues)
		{
            if (context == null)
            {
                return;
            }

		    var reportId = context.ReportId;
			
		    if (tagValues == null)
		    {
		        return;
		    }

		    if (tagValues.Length < 5)
		    {
		        return;
		    }

			var unitIdStr = tagValues[1];
			if (!int.TryParse(unitIdStr, out int unitId))
		    {
		        return;
		    }

			var pointTimeStr = tagValues[2];
			if (!DateTime.TryParse(pointTimeStr, out DateTime pointTime))
		    {
		        return;
		    }

		    var xStr = tagValues[3];
		    if (!double.TryParse(xStr, out double x))
		    {
		        return;
		    }

		    var yStr = tagValues[4];
		    if (!double.TryParse(yStr, out double y))
		    {
		        return;
		    }

		    // A two-minute window centred on the event, e.g. 12:00 gives 11:59 to 12:01; this
		    // period is also the key for finding an earlier request.
		    var period = new DateTimeRange(pointTime.AddMinutes(-1), pointTime.AddMinutes(1));

			// A match needs the same report, the same unit and an exactly equal period, so
			// clicking the same event again re-shows its loaded track.
			var existedTrack = _tracks.FirstOrDefault(track =>
			    track != null && track.ReportId == reportId && track.UnitId == unitId && track.Period.Equals(period));
			if (existedTrack?.Track != null)
			{
				// A cancelled track is forgotten and falls through to a fresh request below.
				if (existedTrack.Track.IsCancelled)
				{
					_tracks.Remove(existedTrack);
				}
				else
				{
					if (existedTrack.Track.DrawOptions != null)
					{
					    existedTrack.Track.DrawOptions.IsVisible = true;
					}
					
					TracksModel.Instance.ShowTrackLoaded(existedTrack.Track);
					return;
				}
			}

		    if (!UnitsModel.Instance.TryGetUnit(unitId, out UnitViewModel unit))
		    {
		        return;
		    }

		    if (unit == null)
		    {
		        return;
		    }
		    
		    // A single marker at the event time, labelled with that time in the current culture's
		    // general date/time format.
		    var markerInfo = new TrackMarkerInfo
		    {
		        BackgroundColor = System.Windows.Media.Color.FromArgb(255, 255, 182, 42),
		        BorderColor = System.Windows.Media.Colors.Black,
		        TextColor = System.Windows.Media.Colors.Black,
		        Text = string.Format("{0:G}", pointTime),
		        Timestamp = pointTime,
		    };

		    var trackCustomization = new TrackCustomizationInfo
		    {
		        Markers = new[] { markerInfo },
		    };

		    AddTrackWithPoint(reportId, unit, period, trackCustomization);
		}

		/// <summary>
		/// Takes the unit id from the third field and the start and end times from the fourth and
		/// fifth; it needs ReportRequest to fill open bounds.
		/// </summary>
		private void AddTrack(ReportInteractionContext context, string[] tagValues)
		{
            if (context?.ReportRequest == null)
            {
                return;
            }

            var reportId = context.ReportId;

		    if (tagValues == null)
		    {
		        return;
		    }

		    if (tagValues.Length < 5)
		    {
		        return;
		    }

		    var unitIdStr = tagValues[2];
			if (!int.TryParse(unitIdStr, out int unitId))
		    {
		        return;
		    }

			var timeStartStr = tagValues[3];
			if (!DateTime.TryParse(timeStartStr, out DateTime timeStart))
		    {
		        return;
		    }

		    var timeEndStr = tagValues[4];
		    if (!DateTime.TryParse(timeEndStr, out DateTime timeEnd))
		    {
		        return;
		    }
			
			// DateTime.MinValue and MaxValue act as open bounds and are replaced by the report
			// request's own period, so an intervention without a start begins where the report
			// does.
			if (timeStart == DateTime.MinValue)
            {
			    timeStart = context.ReportRequest.Period.Begin;
            }
			
			if (timeEnd == DateTime.MaxValue)
            {
			    timeEnd = context.ReportRequest.Period.End;
            }
			
		    var period = new DateTimeRange(timeStart, timeEnd);

			var existedTrack = _tracks.FirstOrDefault(track =>
			    track != null && track.ReportId == reportId && track.UnitId == unitId && track.Period.Equals(period));
			if (existedTrack?.Track != null)
			{
				if (existedTrack.Track.IsCancelled)
				{
					_tracks.Remove(existedTrack);
				}
				else
				{
					if (existedTrack.Track.DrawOptions != null)
					{
					    existedTrack.Track.DrawOptions.IsVisible = true;
					}
					
					TracksModel.Instance.ShowTrackLoaded(existedTrack.Track);
					return;
				}
			}

		    if (!UnitsModel.Instance.TryGetUnit(unitId, out UnitViewModel unit))
		    {
		        return;
		    }

		    if (unit == null)
		    {
		        return;
		    }
		    
			AddTrack(reportId, unit, period);
		}

		/// <summary>
		/// Hides every other recorded track before requesting this one, so only the newest request
		/// stays visible.
		/// </summary>
		private void AddTrackWithPoint(Guid reportId, UnitViewModel unit, DateTimeRange period, TrackCustomizationInfo trackCustomization)
		{
		    if (unit == null)
		    {
		        return;
		    }

			_tracks.ForEach(t =>
			{
			    if (t?.Track?.DrawOptions != null)
			    {
			        t.Track.DrawOptions.IsVisible = false;
			    }
			});

			var reportTrack = new ReportTrack
			{
				ReportId = reportId,
				UnitId = unit.UnitId,
				Period = period
			};
			// Recorded before the request completes; Track stays null until the continuation
			// stores the task result.
			_tracks.Add(reportTrack);

            var trackViewModelTask = TracksModel.Instance.RequestTrack(unit, period, true, trackCustomization);
			// If the request faults, Result throws inside the continuation and Track stays null.
			trackViewModelTask?.ContinueWith(task => reportTrack.Track = task?.Result);
		}

		/// <summary>
		/// Works like AddTrackWithPoint, but the request carries no customization, so no marker is
		/// drawn.
		/// </summary>
		private void AddTrack(Guid reportId, UnitViewModel unit, DateTimeRange period)
		{
            if (unit == null)
            {
                return;
            }

			_tracks.ForEach(t =>
			{
			    if (t?.Track?.DrawOptions != null)
			    {
			        t.Track.DrawOptions.IsVisible = false;
			    }
			});

			var reportTrack = new ReportTrack
			{
				ReportId = reportId,
				UnitId = unit.UnitId,
				Period = period
			};
			_tracks.Add(reportTrack);

            var trackViewModelTask = TracksModel.Instance.RequestTrack(unit, period, true);
			trackViewModelTask?.ContinueWith(task => reportTrack.Track = task?.Result);
		}

        /// <summary>
        /// Only forgets the recorded entries; tracks already added to TracksModel are left in
        /// place.
        /// </summary>
        public void Clear()
        {
            lock (_locker)
            {
                _tracks.Clear();
            }
        }
    }
}
