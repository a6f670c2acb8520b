/*
 * Handles clicks from the fuel-event report, which arrive as semicolon-separated strings, and
 * turns them into map, track and chart actions. HandleInteraction reads the command word and
 * routes it to AddMapEvent, AddTrack or AddCharts. ShowEventsOnMap pushes a whole report's events
 * to the map at once. These methods share the map layer, the id of the report that owns the layer,
 * and the lists of requested tracks and charts, and HandleInteraction, ShowEventsOnMap and
 * HandleReportClosing guard them with _locker. Init must register the layer before anything is
 * drawn, and Uninit removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Charts;
using Scout.Plugins.Core.Client.Charts;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd
{
    public class RfdInteractionHandler : IReportInteractionHandler
    {
        /// <summary>
        /// Map layer that draws fuel events; the map only shows it between Init and Uninit.
        /// </summary>
        private readonly RfdLayer _fuelEventsLayer;
        /// <summary>
        /// Id of the report whose events are on the layer, so events from another report can clear
        /// it first.
        /// </summary>
        private Guid _fuelEventsCurrentReportId;
        private readonly object _locker;

        /// <summary>
        /// Tracks requested per report, unit and period, kept so a repeated request can reuse a
        /// loaded track and so closing a report can remove its tracks.
        /// </summary>
        private readonly List<ReportTrack> _tracks;

        /// <summary>
        /// Chart requests per report, unit and period; a matching entry is re-sent instead of
        /// building a new request.
        /// </summary>
        private readonly List<ReportCharts> _charts; 

        public RfdInteractionHandler()
        {
            _locker = new object();
            _fuelEventsLayer=new RfdLayer();
            _tracks=new List<ReportTrack>();
            _charts=new List<ReportCharts>();
        }

        public void Init()
        {
            MapsController.Instance.RegisterLayer(_fuelEventsLayer);
        }

        public void Uninit()
        {
            MapsController.Instance.UnregisterLayer(_fuelEventsLayer);
        }

        /// <summary>
        /// The first field is the command and the other fields are its arguments; for example
        /// "GetTrack;x;42;&lt;start&gt;;&lt;end&gt;" goes to AddTrack. Unknown commands, null input
        /// and empty text are ignored silently.
        /// </summary>
        public void HandleInteraction(ReportInteractionContext context, object interactionObject)
        {
            if (context == null) return;

            if (interactionObject == null) return;
            string strText = interactionObject.ToString();
            if (string.IsNullOrEmpty(strText)) return;
            string[] values = strText.Split(';');
            if (values.Length == 0) return;

            if (string.IsNullOrEmpty(values[0])) return;

            // Lower-casing makes "MapEvent" and "mapevent" match the same branch.
            string platformEvent = values[0].ToLower();
            lock (_locker)
            {
                if (platformEvent == "mapevent")
                {
                    AddMapEvent(context, values);
                }
                else if (platformEvent == "gettrack")
                {
                    AddTrack(context, values);
                }
                else if (platformEvent == "getcharts")
                {
                    AddCharts(context, values);
                }
            }
        }

        /// <summary>
        /// Replaces the layer's contents with every event that has a location; null events and
        /// events without a location are dropped before the lock is taken.
        /// </summary>
        public void ShowEventsOnMap(Guid reportId, RfdFuelEvent[] rfdReportFuelEvents)
        {
            if (rfdReportFuelEvents == null) return;
            var fuelMapEvents = rfdReportFuelEvents.Select(CreateFuelMapEvent).Where(fuelMapEvent => fuelMapEvent != null).ToArray();
            lock (_locker)
            {
                try
                {
                    if (reportId != _fuelEventsCurrentReportId)
                    {
                        _fuelEventsLayer.Clear();
                        _fuelEventsCurrentReportId = reportId;
                    }

                    // The layer is cleared here whatever the report id, so events from an earlier
                    // call never stay next to the new set.
                    _fuelEventsLayer.Clear();
                    // The events are added inside the ShowMap callback on the UI thread, which may
                    // run after the lock is released, so the inner try logs its own errors that
                    // the outer catch may not see.
                    MapsController.Instance.ShowMap(()=>
                        ThreadExtensions.BeginInvokeInUiThread(()=>
                    {
                        try
                        {
                            _fuelEventsLayer.AddFuelEvents(fuelMapEvents);
                        }
                        catch(Exception exception)
                        {
                            LogManager.ExceptionLog.ErrorException(exception);
                        }
                    }));

                    
                }
                catch (Exception exception)
                {
                    LogManager.ExceptionLog.ErrorException(exception);
                }
            }
        }

        /// <summary>
        /// Returns null when the event or its Location is missing; the Where in ShowEventsOnMap
        /// then filters these out.
        /// </summary>
        private static FuelMapEvent CreateFuelMapEvent(RfdFuelEvent rfdFuelEvent)
        {
            if (rfdFuelEvent == null) return null;
            if (rfdFuelEvent.Location == null) return null;
            return new FuelMapEvent
            {
                Caption = rfdFuelEvent.EventName,
                DateTime = rfdFuelEvent.Timestamp,
                EventType = rfdFuelEvent.EventType,
                Location = rfdFuelEvent.Location.Value,
                Value = rfdFuelEvent.VolumeL
            };
        }

        /// <summary>
        /// Parses the text fields of a map event. fuelEvent is built even when parsing fails, so
        /// callers must check the return value. For example, latitude "55.7" with longitude "abc"
        /// gives pointValid false, a default Location and a false result.
        /// </summary>
        private static bool TryParseEvent(
            string dateTime,
            string fuelEventType,
            string latitude,
            string longitude,
            string volume,
            string caption, 
            out FuelMapEvent fuelEvent)
        {
            DateTime fuelEventDateTime;
            RfdStatisticsFuelEventType eventType;
            // The non-short-circuit & runs both parses, so both out variables are always assigned
            // before they are used below.
            var headerValid = DateTime.TryParse(dateTime, out fuelEventDateTime) 
                & Enum.TryParse(fuelEventType, out eventType);

            double lattitudeVal, longetitudeVal;
            var pointValid = ConvertHelper.TryParseToDouble(latitude, out lattitudeVal)
                & ConvertHelper.TryParseToDouble(longitude, out longetitudeVal);
            var geoPoint = pointValid
                ? new Location(lattitudeVal, longetitudeVal)
                : new Location();

            double value;
            // A null volume counts as valid; the | still calls the parse, so value is assigned in
            // every case.
            var result = headerValid & pointValid & (volume == null | ConvertHelper.TryParseToDouble(volume, out value));
            fuelEvent = new FuelMapEvent
            {
                DateTime = fuelEventDateTime,
                EventType = eventType,
                Location = geoPoint,
                Value = value,
                Caption = caption
            };
            return result;
        }

        /// <summary>
        /// Событие закрытия отчета
        /// </summary>
        public void HandleReportClosing(ReportInteractionContext context)
        {
            if (context == null) return;

            var reportId = context.ReportId;

            // The layer is cleared only if the closing report owns it. Each of the report's tracks
            // is removed from TracksModel and from the list; chart entries are kept.
            lock (_locker)
            {
                if (reportId == _fuelEventsCurrentReportId)
                    _fuelEventsLayer.Clear();

                // ToList takes a copy so that removing from _tracks does not break the loop.
                foreach (var track in _tracks.Where(track => track.ReportId == reportId).ToList())
                {
                    if (track.Track != null)
                    {
                        TracksModel.Instance.RemoveTrack(track.Track);
                    }
                    _tracks.Remove(track);
                }
            }
        }
        
        /// <summary>
        /// Expects at least five fields, with the volume as an optional sixth. It hides this
        /// report's tracks and replaces the layer's contents with the single parsed event.
        /// </summary>
        private void AddMapEvent(ReportInteractionContext context, string[] tagValues)
        {
            if (context == null) return;

            var reportId = context.ReportId;

            if (tagValues.Length < 5) return;
            try
            {
                //mapEvent;<EventType>;<EventTime>;<Latitude>;<Longitude>;<Value>
                string fuelEventType = tagValues[1];
                string fuelEventTime = tagValues[2];
                string latitude = tagValues[3];
                string longitude = tagValues[4];
                string volume = null;
                if (tagValues.Length > 5)
                    volume = tagValues[5];
                if (reportId != _fuelEventsCurrentReportId)
                {
                    // Обнаружена новая таблица. Очищаем слой от предыдущих событий.
                    _fuelEventsLayer.Clear();
                    _fuelEventsCurrentReportId = reportId;
                }

                FuelMapEvent fuelEvent;
                // An event that does not parse is dropped without logging, and it gets an empty
                // caption.
                if (!TryParseEvent(fuelEventTime, fuelEventType, latitude, longitude, volume, string.Empty, out fuelEvent)) return;

                if (fuelEvent == null)
                    return;

                var tracksCollection = _tracks.Where(track => track.ReportId == reportId && track.Track != null).ToList();
                // Only this report's loaded tracks are hidden, so the event marker stands alone on
                // the map.
                tracksCollection.ForEach(track=>track.Track.DrawOptions.IsVisible=false);

                // The layer is cleared before the add, so only the most recently clicked event is
                // shown.
                _fuelEventsLayer.Clear();

                MapsController.Instance.ShowMap(()=>
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    try
                    {
                        _fuelEventsLayer.AddFuelEvent(fuelEvent);
                    }
                    catch (Exception exception)
                    {
                        LogManager.ExceptionLog.ErrorException(exception);
                    }
                }));
            }
            catch (Exception exception)
            {
                LogManager.ExceptionLog.ErrorException(exception);
            }
        }

        /// <summary>
        /// Fields are "GetTrack;?;unitId;start;end", and the second field is not read. A matching
        /// track that was not cancelled is made visible again. A cancelled one is dropped and
        /// requested anew. A matching entry whose track has not arrived yet stays in the list, and
        /// another request is added.
        /// </summary>
        private void AddTrack(ReportInteractionContext context, string[] tagValues)
        {
            var reportId = context.ReportId;
            if (tagValues.Length < 5) return;
            int unitId;
            if (!int.TryParse(tagValues[2], out unitId)) return;
            DateTime startDateTime;
            if (!DateTime.TryParse(tagValues[3], out startDateTime)) return;
            DateTime endDateTime;
            if (!DateTime.TryParse(tagValues[4], out endDateTime)) return;

            var period = new DateTimeRange(startDateTime, endDateTime);

            var existedReportTrack = _tracks.FirstOrDefault(track =>
                track.ReportId == reportId &&
                track.UnitId == unitId &&
                track.Period.Equals(period));

            if (existedReportTrack != null)
            {
                if (existedReportTrack.Track!=null)
                    if (!existedReportTrack.Track.IsCancelled)
                    {
                        existedReportTrack.Track.DrawOptions.IsVisible = true;
                        TracksModel.Instance.ShowTrackLoaded(existedReportTrack.Track);
                        return;
                    }
                    else
                        _tracks.Remove(existedReportTrack);
            }
            
            UnitViewModel unit;
            // The return value is ignored; if the unit is not found, unit stays null and the
            // overload stops.
            UnitsModel.Instance.TryGetUnit(unitId, out unit);
            AddTrack(reportId, unit, period);
        }

        /// <summary>
        /// Hides every loaded track, of any report, and records the entry before the request
        /// finishes. The continuation fills in Track later and runs outside _locker; if the task
        /// faults, reading Result throws inside the continuation and Track stays null.
        /// </summary>
        private void AddTrack(Guid reportId, UnitViewModel unit, DateTimeRange period)
        {
            if (unit == null) return;
            _tracks.ForEach(t=>{if (t.Track != null) t.Track.DrawOptions.IsVisible = false;});
            var reportTrack = new ReportTrack
            {
                ReportId = reportId,
                UnitId = unit.UnitId,
                Period = period
            };
            _tracks.Add(reportTrack);

            var drawOptions = new TrackCustomizationInfo();
            TracksModel.Instance.RequestTrack(unit, period, true, drawOptions).ContinueWith(task => reportTrack.Track = task.Result);
        }

        /// <summary>
        /// Only works for an RfdReport. A new request starts with an empty custom-chart set and
        /// also requests the unit's track for the same period, which hides the other tracks.
        /// </summary>
        private void AddCharts(ReportInteractionContext context, string[] tagValues)
        {
            //GetCharts;UnitId;StartDateTime;EndDateTime
            if (!(context.Report is RfdReport)) return;
            if (tagValues.Length < 4) return;
            var reportId = context.ReportId;
            int unitId;
            if (!int.TryParse(tagValues[1], out unitId)) return;
            DateTime startDateTime;
            if (!DateTime.TryParse(tagValues[2], out startDateTime)) return;
            DateTime endDateTime;
            if (!DateTime.TryParse(tagValues[3], out endDateTime)) return;

            var period = new DateTimeRange(startDateTime, endDateTime);

            var existedReportCharts = _charts.FirstOrDefault(chart =>
                chart.ReportId == reportId &&
                chart.UnitId == unitId &&
                chart.ChartsRequest != null &&
                chart.ChartsRequest.RequestPeriod.Equals(period));

            UnitViewModel unit;
            // An unknown unit stops here, before a cached request could be re-sent.
            if (!UnitsModel.Instance.TryGetUnit(unitId, out unit)||unit==null)
               return;

            if (existedReportCharts != null)
            {
                ChartsModel.Instance.RequestCharts(existedReportCharts.ChartsRequest);
                return;
            }

            var customCharts = new Dictionary<ChartInfo, bool>();

            var request = new ChartsRequest
            {
                RequestPeriod = period,
                CustomCharts = customCharts,
                Unit = unit
            };
            var reportCharts = new ReportCharts
            {
                ReportId = reportId,
                UnitId = unitId,
                ChartsRequest = request
            };

            _charts.Add(reportCharts);
            
            ChartsModel.Instance.RequestCharts(request);

            // Данная фишка вынесена в отдельный метод в связи со слишком большим
            // количеством вложенных анонимных методов.
            AddTrack(reportId, unit, period);
        }

        /// <summary>
        /// Empties the layer and both lists without taking _locker; tracks already handed to
        /// TracksModel are not removed from it.
        /// </summary>
        public void Clear()
        {
            _fuelEventsLayer.Clear();
            _tracks.Clear();
            _charts.Clear();
        }
    }
}
