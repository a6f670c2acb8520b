using System.Collections.ObjectModel;
using System.Linq;
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Platform.Library;
using Scout.Plugins.Core.ChartStatistics;
using Scout.Plugins.Core.ChartStatistics.Serialization;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.DomainObjects;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Drivers.Serialization;
using Scout.Plugins.Core.ForwardGeocoding;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.GeoZones.Serialization;
using Scout.Plugins.Core.Geocoding;
using Scout.Plugins.Core.Geocoding.Serialization;
using Scout.Plugins.Core.Geofences;
using Scout.Plugins.Core.Geofences.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.Serialization;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.OnlineData.Serialization;
using Scout.Plugins.Core.Quickeports;
using Scout.Plugins.Core.Quickeports.Serialization.V1;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Contracts;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Scheduling;
using Scout.Plugins.Core.Reports.Scheduling.Serialization;
using Scout.Plugins.Core.Reports.Serialization.V2;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Serialization;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.TerminalProfiles.Serialization;
using Scout.Plugins.Core.UnitNotes;
using Scout.Plugins.Core.UnitNotes.Serialization;
using Scout.Plugins.Core.Units;
using Xunit;
using Server = Scout.Tests.Apps.HttpPackageRepositoryTests.PackageServer;

namespace Scout.Tests.Studio
{
    /// <summary>
    /// The monitoring app's jobs reach the server through the repositories CoreModule (and the
    /// notifications module) register on the login connection; a local server answers each in its
    /// wire format.
    /// </summary>
    public class StudioRepositoriesTests
    {
        private static readonly CustomSerializer Wire = CustomSerializer.Instance;

        private static ScoutHttpConnection Connect(Server server) => new ScoutHttpConnection(new Uri(server.Address), false);

        [Fact]
        public void OnlineDataOfUnitsIsRead()
        {
            // As OnlineDataModel.RequestUnitOnlineData sends each chunk.
            var speed = new SensorDefinition(SensorType.Speed, null, SensorValueFormat.Value);
            var time = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            var device = new DeviceId("355", Guid.NewGuid());
            UnitOnlineDataRequest sent = null;
            using (var server = new Server((path, body) =>
            {
                sent = Wire.Deserialize<UnitOnlineDataRequest>(new OnlineDataReader(), body);
                return Wire.SerializeBase64(new OnlineDataWriter(), new UnitOnlineDataResponse(true, new ReadOnlyList<UnitOnlineDataDto>(new[] {
                    new UnitOnlineDataDto(7, device, time, time, new Navigation(location: new Location(55.7, 37.6), speedKmh: 42), true, null, "Tverskaya 1",
                        new UnitOnlineDataDriverDto(true, "Ivan", "Petrov", null, "t1"), time, 12, new ReadOnlyList<SensorValue>()) })));
            }))
            {
                var response = new HttpOnlineDataRepository2(Connect(server)).GetUnitOnlineData(
                    new UnitOnlineDataRequest(new ReadOnlyList<int>(new[] { 7, 8 }), true, true, true, true, false, new ReadOnlyList<SensorDefinition>(new[] { speed })));

                Assert.Equal(new object[] { true, true, false, speed }, new object[] { sent.NeedDeviceId, sent.NeedDriver, sent.NeedConnectionInfo, sent.Sensors.Single() });
                Assert.Equal(new[] { 7, 8 }, sent.UnitIds);
                var unit = response.Data.Single();
                Assert.Equal(new object[] { 7, device, 42.0, "Tverskaya 1", "Petrov", 12 },
                    new object[] { unit.UnitId, unit.DeviceId, unit.CurrentNavigation.Value.SpeedKmh, unit.Address, unit.Driver.LastName, unit.TotalMessageCount });
                Assert.Equal("POST /onlinedata2/ ", server.Requests.Single());
            }
        }

        [Fact]
        public void AddressOfAPointIsRead()
        {
            // AddressSearchLayer asks GeocodingModel for the address of the point double-clicked on the map.
            Location? asked = null;
            using (var server = new Server((path, body) =>
            {
                asked = Wire.Deserialize<GeocodingRequest>(new GeocodingReader(), body).Location;
                return Wire.SerializeBase64(new GeocodingWriter(), new GeocodingAddressTextResponse(true, null, "Tverskaya 1"));
            }))
            {
                var response = new GeocodingHttpRepository(Connect(server)).GetAddressText(new GeocodingRequest(new Location(55.75, 37.61)));

                Assert.Equal(new object[] { true, "Tverskaya 1" }, new object[] { response.IsSuccessfull, response.AddressText });
                Assert.Equal(new Location(55.75, 37.61), asked);
                Assert.Equal("POST /V0/geocoding/R/addresstext ", server.Requests.Single());
            }
        }

        [Fact]
        public void PlacesAreFoundByTheirText()
        {
            // The map's address search goes through ForwardGeocodingSearcher to the Nominatim search service the settings name.
            using (var server = new Server((path, body) =>
                "[{\"lat\":\"55.75\",\"lon\":\"37.61\",\"class\":\"place\",\"type\":\"house\",\"address\":{\"road\":\"Tverskaya\",\"house_number\":\"1\",\"city\":\"Moscow\"}}]"))
            {
                Scout.Infrastructure.Configuration.ConfigurationController.Instance.SetConnectionString(Scout.Infrastructure.Configuration.Configuration.NominatimSearchUrl, server.Address + "/search");

                var response = Scout.Plugins.Core.Client.ForwardGeocoding.ForwardGeocodingSearcher.Search(new ForwardGeocodingRequest(new Area(56, 37, 55, 38), "Tverskaya 1")).Result;

                var place = response.PlacesInfo.Single();
                Assert.Equal(new object[] { null, "Tverskaya", "1", "Moscow", new Location(55.75, 37.61) }, new object[] { response.ErrorCode, place.Road, place.HouseNumber, place.City, place.Location });
                Assert.Equal("GET /search?q=Tverskaya%201&format=json&addressdetails=1&polygon_geojson=1&viewbox=37,56,38,55 ", server.Requests.Single());
            }
        }

        [Fact]
        public void UnitNotesAreReadAndOneWritten()
        {
            // UnitNotesViewModel lists a unit's notes and sends a new one.
            var time = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            UnitNoteDto sent = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/get"))
                    return Wire.SerializeBase64(new UnitNoteWriter(), new UnitNoteDtoCollection { UnitNotes = new[] { new UnitNoteDto { Id = 1, UnitId = 7, AccountName = "op", TimeStampUtc = time, Text = "Tyres" } } });
                sent = Wire.Deserialize<UnitNoteDto>(new UnitNoteReader(), body);
                sent.Id = 2;
                return Wire.SerializeBase64(new UnitNoteWriter(), sent);
            }))
            {
                IUnitsRepository repository = new HttpUnitsRepository(Connect(server));

                var note = repository.GetUnitNotes(new ObjectIdRequest(7)).UnitNotes.Single();
                Assert.Equal(new object[] { 7, "op", time, "Tyres" }, new object[] { note.UnitId, note.AccountName, note.TimeStampUtc, note.Text });

                Assert.Equal(2, repository.CreateUnitNote(new UnitNoteDto { UnitId = 7, TimeStampUtc = time, Text = "Oil" }).Id);
                Assert.Equal(new object[] { 7, "Oil" }, new object[] { sent.UnitId, sent.Text });
                Assert.Equal(new[] { "POST /V0/unit_notes/R/get ", "POST /V0/unit_notes/W/create " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void TrackStatisticsAreStartedReadAndCancelled()
        {
            // The definitions TracksModel.RequestTrack asks for; CoreModule registers the sensors serializer.
            StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.Sensors, new SensorsStatisticsSerializer());
            var speed = new SensorDefinition(SensorType.Speed, null, SensorValueFormat.Value);
            var definitions = new[] { new StatisticsDefinition(CoreStatisticsId.TrackPeriodsMileage, null),
                new StatisticsDefinition(CoreStatisticsId.Sensors, new SensorsStatisticsSettings { Sensors = new[] { speed } }), new StatisticsDefinition(CoreStatisticsId.NavigationFiltration, null) };
            var session = Guid.NewGuid();
            var sensorsId = Guid.NewGuid();
            var time = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            StatisticsRequest started = null;
            Guid? asked = null, cancelled = null;
            using (var server = new Server((path, body) =>
            {
                if (started == null)
                {
                    started = Wire.Deserialize<StatisticsRequest>(new StatisticsReader(), body);
                    return Wire.SerializeBase64(new StatisticsWriter(), new StatisticsResponse { Status = StatisticsResponseStatus.OK, SessionId = session,
                        Statistics = started.Statistics.Select(d => new StatisticsBuildInfo(d.StatisticsTypeId == CoreStatisticsId.Sensors ? sensorsId : Guid.NewGuid(), d)).ToArray() });
                }
                if (asked == null)
                {
                    asked = Wire.Deserialize<StatisticsChunkRequest>(new StatisticsReader(), body).SessionId;
                    var points = new SensorsStatistics(new[] { new SensorStatistics { Sensor = new SensorValueDefinition(SensorType.Speed, 0, SensorValueFormat.Value, ClrType.Double), Points = new[] { new SensorValuePoint(time, 61.5) } } });
                    return Wire.SerializeBase64(new StatisticsWriter(), new StatisticsChunkResponse { Status = StatisticsChunkResponseStatus.Finished,
                        StatisticsChunk = new StatisticsChunk { IsFinalChunk = true, Period = new DateTimeRange(time, time), Statistics = new[] { new StatisticsResult(sensorsId, CoreStatisticsId.Sensors, points) } } });
                }
                cancelled = Wire.Deserialize<StatisticsCancellationRequest>(new StatisticsReader(), body).SessionId;
                return "";
            }))
            {
                var repository = new HttpTrackStatisticsRepository(Connect(server));
                var unit = new DomainObjectIdentity(CoreDomainObject.Unit, 7);

                var response = repository.StartStatistics(new StatisticsRequest(new DateTimeRange(time.AddHours(-8), time), unit, definitions, StatisticsPriority.High));
                Assert.Equal(unit, started.StatisticsObject);
                // TrackStatisticsModel pairs each answer with the definition it asked for.
                Assert.Equal(definitions, response.Statistics.Select(s => s.StatisticsDefinition));
                Assert.Equal(session, response.SessionId);

                var chunk = repository.GetStatisticsChunk(new StatisticsChunkRequest(session)).StatisticsChunk;
                Assert.Equal(session, asked);
                var result = chunk.Statistics.Single();
                Assert.Equal(sensorsId, result.StatisticsId);
                Assert.Equal(61.5, ((SensorsStatistics)result.Statistics).FindSensor(speed).Points.Single().Value);

                repository.CancelStatistics(new StatisticsCancellationRequest(session));
                Assert.Equal(session, cancelled);
                Assert.Equal(new[] { "PUT /V0/track_statistics/R/ ", "POST /V0/track_statistics/R/ ", "DELETE /V0/track_statistics/R/ " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void XlAccountsTrackIsReadAggregated()
        {
            // TrackStatisticsProxyModel sends an XL account's track through TrackFastStatisticsModel: start, then the aggregated statistics.
            StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.Sensors, new SensorsStatisticsSerializer());
            var session = Guid.NewGuid();
            var speed = new SensorValueDefinition(SensorType.Speed, 0, SensorValueFormat.Value, ClrType.Double);
            using (var server = new Server((path, body) => path.EndsWith("/aggregated")
                ? Wire.SerializeBase64(new StatisticsWriter(), new AggregatedStatisticsResponse { Status = StatisticsChunkResponseStatus.Finished, ChunkErrorCode = StatisticsErrorCode.ProcessingError,
                    AggregatedStatistic = new[] { new AggregatedStatistic { StatisticTypeId = CoreStatisticsId.Sensors, Statistic = new SensorsStatistics(new[] { new SensorStatistics { Sensor = speed, Points = new SensorValuePoint[0] } }) } } })
                : Wire.SerializeBase64(new StatisticsWriter(), new StatisticsResponse { Status = StatisticsResponseStatus.OK, SessionId = session, Statistics = new StatisticsBuildInfo[0] })))
            {
                ITrackFastStatisticsRepository repository = new HttpTrackFastStatisticsRepository(Connect(server));

                Assert.Equal(session, repository.StartStatistics(new StatisticsRequest(new DateTimeRange(DateTime.UtcNow.AddHours(-1), DateTime.UtcNow), new DomainObjectIdentity(CoreDomainObject.Unit, 7), new StatisticsDefinition[0], StatisticsPriority.High)).SessionId);
                var aggregated = repository.GetAggregatedStatistics(new StatisticsChunkRequest(session));
                Assert.Equal(new object[] { StatisticsChunkResponseStatus.Finished, StatisticsErrorCode.ProcessingError }, new object[] { aggregated.Status, aggregated.ChunkErrorCode });
                Assert.Equal(speed, ((SensorsStatistics)aggregated.AggregatedStatistic.Single().Statistic).Sensors.Single().Sensor);
                Assert.Equal(new[] { "PUT /V0/track_fast_statistics/R/ ", "POST /V0/track_fast_statistics/R/aggregated " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void ComputedChartsAreStartedAndRead()
        {
            // ChartStatisticsModel asks the server to compute a unit's sensor charts, then polls for them.
            var fuel = new SensorDefinition(SensorType.Analog, 2, SensorValueFormat.Value);
            var time = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            StartChartStatisticsRequest started = null;
            long? polled = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/start"))
                {
                    started = Wire.Deserialize<StartChartStatisticsRequest>(new ChartStatisticsReader(), body);
                    return Wire.SerializeBase64(new ChartStatisticsWriter(), new StartChartStatisticsResponse(1L << 40));
                }
                polled = Wire.Deserialize<GetChartStatisticsRequest>(new ChartStatisticsReader(), body).ChartStatisticsId;
                return Wire.SerializeBase64(new ChartStatisticsWriter(), new GetChartStatisticsResponse(new ChartStatistics(new ReadOnlyList<Scout.Plugins.Core.CoreStatistics.Navigation.NavigationPoint>(),
                    new ReadOnlyList<ChartTrackPeriod>(), new[] { new ChartSensorPoints(fuel, new[] { new ChartPoint(time, 31.5) }) }), ChartStatisticsStatus.Finished, null, null));
            }))
            {
                var repository = new Scout.Plugins.Core.Client.ChartStatistics.HttpChartStatisticsClientRepository(Connect(server));

                var id = repository.StartStatistics(new StartChartStatisticsRequest(7, new DateTimeRange(time.AddHours(-1), time), new[] { fuel })).ChartStatisticsId;
                Assert.Equal(new object[] { 7, fuel }, new object[] { started.UnitId, started.SensorDefinitions.Single() });
                var response = repository.GetStatistics(new GetChartStatisticsRequest(id));
                Assert.Equal(1L << 40, polled);
                var sensor = response.Statistics.SensorStatistics.Single();
                Assert.Equal(new object[] { ChartStatisticsStatus.Finished, fuel, 31.5 }, new object[] { response.Status, sensor.SensorDefinition, sensor.Points.Single().Value });
                Assert.Equal(new[] { "POST /V0/chart_statistics/R/start ", "POST /V0/chart_statistics/R/get " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void CorridorFromATrackIsSavedInANewGroup()
        {
            // TracksControllerItemViewModel reads the groups, then saves the track's corridor in a new group.
            GeozonesChangesRequest saved = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/groups"))
                    return Wire.SerializeBase64(new GeoZonesWriter(), new GeozoneGroupCollection { CanAddGroups = true, Groups = new[] { new GeozoneGroupDto { Id = 2, Name = "Depots", Role = PositionRole.Owner } } });
                saved = Wire.Deserialize<GeozonesChangesRequest>(new GeoZonesReader(), body);
                return Wire.SerializeBase64(new GeoZonesWriter(), new GeozonesChangesResponse { AddedGroupsInfo = new[] { new GeozonesGroupCreateResponse { GroupId = 5, ZonesIds = new[] { 50 } } } });
            }))
            {
                IGeozonesRepository repository = new HttpGeozonesRepository(Connect(server));
                var groups = repository.GetGeozoneGroups();
                Assert.Equal(new object[] { true, "Depots" }, new object[] { groups.CanAddGroups, groups.Groups.Single().Name });

                var corridor = new GeozoneDto { Name = "Route 7", Type = GeozoneType.Tunnel, Thickness = 50, Locations = new[] { new Location(55, 37), new Location(55.1, 37.1) } };
                var response = repository.SaveGeozonesChanges(new GeozonesChangesRequest { AddedGroups = new[] { new GeozonesGroupCreateRequest { Group = new GeozoneGroupDto { Name = "Tracks" }, Zones = new[] { corridor } } } });

                Assert.Equal(new object[] { 5, 50 }, new object[] { response.AddedGroupsInfo.Single().GroupId, response.AddedGroupsInfo.Single().ZonesIds.Single() });
                var zone = saved.AddedGroups.Single().Zones.Single();
                Assert.Equal(new object[] { "Tracks", "Route 7", GeozoneType.Tunnel, 50.0, 2 }, new object[] { saved.AddedGroups.Single().Group.Name, zone.Name, zone.Type, zone.Thickness, zone.Locations.Length });
                Assert.Equal(new[] { "GET /V0/geozones/R/groups ", "PUT /V0/geozones/W/changes " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void GeofencePageIsCountedAndReadAndVisibleOnesLoaded()
        {
            // As GeofenceControllerPageViewModel loads a filtered page of one group and the map's visible zones.
            GetGeofencesCountRequest counted = null;
            GetPageGeofencesRequest paged = null;
            var zone = new GeofenceDto { Id = 3, GroupId = 2, Name = "Depot", Type = GeozoneType.Polygon, Locations = new[] { new Location(55, 37), new Location(55.1, 37), new Location(55, 37.1) }, IsVisible = true, Role = PositionRole.Owner };
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/page/count"))
                {
                    counted = Wire.Deserialize<GetGeofencesCountRequest>(new GeofenceReader(), body);
                    return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectCountResponse(true, 41));
                }
                if (path.EndsWith("/page/get"))
                    paged = Wire.Deserialize<GetPageGeofencesRequest>(new GeofenceReader(), body);
                return Wire.SerializeBase64(new GeofenceWriter(), new GeofenceDtoCollection { Geofences = new[] { zone } });
            }))
            {
                IGeofencesRepository repository = new HttpGeofencesRepository(Connect(server));

                Assert.Equal(41, repository.GetGeofencesCount(new GetGeofencesCountRequest { FilterText = "dep", GroupId = 2 }).Count);
                Assert.Equal(new object[] { "dep", 2 }, new object[] { counted.FilterText, counted.GroupId });

                var page = repository.GetPageGeofences(new GetPageGeofencesRequest { FilterText = "dep", GroupId = null, PageNumber = 2, PageSize = 20 }).Geofences.Single();
                Assert.Equal(new object[] { "dep", null, 2, 20 }, new object[] { paged.FilterText, paged.GroupId, paged.PageNumber, paged.PageSize });
                Assert.Equal(new object[] { 3, 2, "Depot", GeozoneType.Polygon, 3, true, PositionRole.Owner }, new object[] { page.Id, page.GroupId, page.Name, page.Type, page.Locations.Length, page.IsVisible, page.Role });

                Assert.Equal("Depot", repository.GetAllVisibleGeofences().Geofences.Single().Name);
                Assert.Equal(new[] { "POST /V0/geofences/R/page/count ", "POST /V0/geofences/R/page/get ", "GET /V0/geofences/R/visible/get " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void DriverGroupsAreReadAndADriverCheckedIn()
        {
            // DriverControllerViewModel shows the available driver groups; ManualCheckInViewModel checks a driver in to a unit.
            var time = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            DriverCheckinUnitRequest checkIn = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/drivers/available"))
                    return Wire.SerializeBase64(new DriversWriter(), new DriversCollection { CanAddGroups = true, Groups = new[] { new DriversGroupDto { Id = 3, Name = "Night shift", DriversCount = 2, DriverIds = new[] { 21, 22 }, Role = PositionRole.Owner } } });
                checkIn = Wire.Deserialize<DriverCheckinUnitRequest>(new DriversReader(), body);
                return Wire.SerializeBase64(new DriversWriter(), new DriverCheckInCreationResponse { IsSuccess = true, CreationDateTime = time });
            }))
            {
                var repository = new HttpDriversRepository(Connect(server));

                var drivers = repository.GetAvailableDrivers();
                var group = drivers.Groups.Single();
                Assert.Equal(new object[] { true, "Night shift", 2, PositionRole.Owner }, new object[] { drivers.CanAddGroups, group.Name, group.DriversCount, group.Role });
                Assert.Equal(new[] { 21, 22 }, group.DriverIds);

                Assert.Equal(time, repository.SaveDriverCheckIn(new DriverCheckinUnitRequest { DriverId = 21, UnitId = 7, DateTime = time }).CreationDateTime);
                Assert.Equal(new object[] { 21, 7, time }, new object[] { checkIn.DriverId, checkIn.UnitId, checkIn.DateTime });
                Assert.Equal(new[] { "GET /V0/drivers/R/drivers/available ", "POST /V0/drivers/A/drivers/checkin " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void NotificationRulesAreListedAndOneDisabled()
        {
            // NotificationListViewModel lists the rules with their roles and sends each on/off toggle.
            var trigger = Guid.NewGuid();
            NotificationStatusRequest toggled = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/preview/role"))
                    return Wire.SerializeBase64(new NotificationWriter(), new NotificationPreviewRoleCollectionResponse(true, new[] { new NotificationPreviewRoleDto(9, "Speeding", true, trigger, PositionRole.Owner) }, null));
                toggled = Wire.Deserialize<NotificationStatusRequest>(new NotificationReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
            }))
            {
                INotificationManagementRepository repository = new HttpNotificationManagementRepository(Connect(server));

                var rule = repository.GetNotificationRoles().Notifications.Single();
                Assert.Equal(new object[] { 9, "Speeding", true, trigger, PositionRole.Owner }, new object[] { rule.NotificationId, rule.Name, rule.IsEnabled, rule.TriggerTypeId, rule.Role });

                Assert.True(repository.SetNotificationStatus(new NotificationStatusRequest(9, false)).Result);
                Assert.Equal(new object[] { 9, false }, new object[] { toggled.NotificationId, toggled.IsEnabled });
                Assert.Equal(new[] { "GET /V0/notifications/notifications/R/preview/role ", "POST /V0/notifications/notifications/W/notification/status " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void StudioNotificationsArePolledAndTheJournalRead()
        {
            // StudioNotificationsController asks for what came since the last one; the journal asks for a unit's period.
            var last = new DateTime(2026, 12, 13, 7, 0, 0, DateTimeKind.Utc);
            DateTime? since = null;
            StudioNotificationJournalRequest asked = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/since"))
                {
                    since = Wire.Deserialize<StudioNotificationRequest>(new StudioNotificationReader(), body).LastNotificationTimeUtc;
                    return Wire.SerializeBase64(new StudioNotificationWriter(), new StudioNotificationResponse(new[] { new StudioNotificationItem(last.AddMinutes(5), last, last.AddMinutes(1), Guid.Empty, "Speeding", "92 km/h",
                        new StudioNotificationColor(255, 200, 10, 0), new PropertyContainer(new System.Collections.Generic.Dictionary<string, string> { ["unit"] = "7" })) }));
                }
                asked = Wire.Deserialize<StudioNotificationJournalRequest>(new StudioNotificationReader(), body);
                return Wire.SerializeBase64(new StudioNotificationWriter(), new StudioNotificationJournalResponse(new[] { new StudioNotificationJournalEntry(7, 9, last, new byte[] { 1 }) }, TimeSpan.FromHours(3)));
            }))
            {
                var repository = new HttpStudioNotificationRepository(Connect(server));

                var item = repository.GetNotificationsSince(new StudioNotificationRequest(last)).Notifications.Single();
                Assert.Equal(last, since);
                Assert.Equal(new object[] { "Speeding", "92 km/h", (byte)200, "7" }, new object[] { item.Title, item.Text, item.Color.Red, item.Properties["unit"] });

                var journal = repository.GetJournalEntries(new StudioNotificationJournalRequest(100, last, last.AddDays(1), 7));
                Assert.Equal(new object[] { 100, 7 }, new object[] { asked.ChunkSize, asked.UnitId });
                Assert.Equal(new object[] { 7, 9, TimeSpan.FromHours(3) }, new object[] { journal.Entries.Single().UnitId, journal.Entries.Single().TriggerId, journal.LocalTimeOffset });
                Assert.Equal(new[] { "POST /V0/notifications/studio/R/since ", "POST /V0/notifications/studio/R/journal " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void ReportIsStartedPolledAndItsDataRead()
        {
            // ReportsModel starts a queued report, polls the statuses of the pending ones, then reads the finished data.
            var typeId = Guid.NewGuid();
            var reportId = Guid.NewGuid();
            ReportRequest started = null;
            ObjectGuidsRequest polled = null;
            using (var server = new Server((path, body) =>
            {
                switch (path)
                {
                    case "/V1/reports/A/start":
                        started = Wire.Deserialize<ReportRequest>(new ReportReader(), body);
                        return Wire.SerializeBase64(new ReportWriter(), new ReportResponse(reportId, ReportStatus.Enqueued));
                    case "/V1/reports/R/statuses":
                        polled = Wire.Deserialize<ObjectGuidsRequest>(new ObjectOperationsReader(), body);
                        return Wire.SerializeBase64(new ReportWriter(), new ReportStatusCollectionResponse(new[] { new ReportStatusResponse(reportId, ReportStatus.Finished) }));
                    default:
                        return Wire.SerializeBase64(new ReportWriter(), new ReportDataDto(reportId, typeId, ReportStatus.Finished, null, null, null, new byte[] { 5, 6 }));
                }
            }))
            {
                var repository = new Scout.Plugins.Core.Client.Reports.HttpReportsClientRepository(Connect(server));
                var period = new DateTimeRange(new DateTime(2026, 12, 1, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 2, 0, 0, 0, DateTimeKind.Utc));

                var response = repository.StartReport(new ReportRequest(typeId, period, new ReportTargetCollectionDto(new ReportTargetInfoDto(ReportTargetType.Unit, ReportTargetCardinality.Many), new[] { 7 }),
                    null, null, ReportDataSourceType.Statistics, ReportRenderFormat.None, ReportPriority.High, "ru-RU", "ru-RU", "Europe/Moscow"));
                Assert.Equal(new object[] { reportId, ReportStatus.Enqueued }, new object[] { response.ReportId, response.Status });
                Assert.Equal(new object[] { typeId, period, 7 }, new object[] { started.ReportTypeId, started.Period, started.ReportTargets.TargetIds.Single() });

                var status = repository.GetReportsStatuses(new ObjectGuidsRequest(new[] { reportId })).Statuses.Single();
                Assert.Equal(new[] { reportId }, polled.Guids);
                Assert.Equal(new object[] { reportId, ReportStatus.Finished }, new object[] { status.ReportId, status.Status });

                var data = repository.GetReportData(new ObjectGuidRequest(reportId));
                Assert.Equal(new object[] { typeId, ReportStatus.Finished, new byte[] { 5, 6 } }, new object[] { data.ReportTypeId, data.Status, data.Report });
                Assert.Equal(new[] { "POST /V1/reports/A/start ", "POST /V1/reports/R/statuses ", "POST /V1/reports/R/data " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void EditedTerminalProfileIsSaved()
        {
            // UnitGroupSettingViewInfo saves the filtration and fuel rates edited in the unit settings as terminal profiles.
            TerminalProfileDtoCollection saved = null;
            using (var server = new Server((path, body) =>
            {
                saved = Wire.Deserialize<TerminalProfileDtoCollection>(new TerminalProfilesReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
            }))
            {
                var profile = new TerminalProfileDto { ProfileId = 4, TerminalId = 40 };
                profile.FilterOptions.MaxMovementSpeedKmh = 130;
                profile.FilterOptions.MinParkingDuration = TimeSpan.FromMinutes(3);
                profile.FuelConsumptionRates.WinterIdleLitersPerHour = 2.5;

                Assert.True(new HttpUnitsRepository(Connect(server)).UpdateTerminalProfiles(new TerminalProfileDtoCollection { TerminalProfiles = new[] { profile } }).Result);

                var read = saved.TerminalProfiles.Single();
                Assert.Equal(new object[] { 4, 40, 130.0, TimeSpan.FromMinutes(3), 2.5 },
                    new object[] { read.ProfileId, read.TerminalId, read.FilterOptions.MaxMovementSpeedKmh, read.FilterOptions.MinParkingDuration, read.FuelConsumptionRates.WinterIdleLitersPerHour });
                Assert.Equal("PUT /V0/units/W/profiles/batch ", server.Requests.Single());
            }
        }

        [Fact]
        public void QuickReportIsStartedAndItsDataRead()
        {
            // QuickeportModel runs a quick report of one unit: start, then its data by the server's id.
            var typeId = Guid.NewGuid();
            var reportId = Guid.NewGuid();
            ReportRequest started = null;
            Guid? asked = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/start"))
                {
                    started = Wire.Deserialize<QuickeportStartRequest>(new QuickeportReader(), body).ReportRequest;
                    return Wire.SerializeBase64(new QuickeportWriter(), new QuickeportStartResponse(new ReportResponse(reportId, ReportStatus.Processing)));
                }
                asked = Wire.Deserialize<QuickeportDataRequest>(new QuickeportReader(), body).ReportId;
                return Wire.SerializeBase64(new QuickeportWriter(), new QuickeportDataResponse(new ReportDataDto(reportId, typeId, ReportStatus.Finished, null, null, null, new byte[] { 8 })));
            }))
            {
                var repository = new Scout.Plugins.Core.Client.Quickeports.HttpQuickeportClientRepository(Connect(server));
                var period = new DateTimeRange(new DateTime(2026, 12, 13, 0, 0, 0, DateTimeKind.Utc), new DateTime(2026, 12, 14, 0, 0, 0, DateTimeKind.Utc));

                var response = repository.StartReport(new QuickeportStartRequest(new ReportRequest(typeId, period, new ReportTargetCollectionDto(new ReportTargetInfoDto(ReportTargetType.Unit, ReportTargetCardinality.One), new[] { 7 }),
                    null, null, ReportDataSourceType.Statistics, ReportRenderFormat.None, ReportPriority.High, "ru-RU", "ru-RU", "Europe/Moscow"))).ReportResponse;
                Assert.Equal(new object[] { reportId, ReportStatus.Processing, typeId, period }, new object[] { response.ReportId, response.Status, started.ReportTypeId, started.Period });

                var data = repository.GetReportData(new QuickeportDataRequest(reportId)).ReportData;
                Assert.Equal(reportId, asked);
                Assert.Equal(new object[] { ReportStatus.Finished, new byte[] { 8 } }, new object[] { data.Status, data.Report });
                Assert.Equal(new[] { "POST /V1/quickeports/R/start ", "POST /V1/quickeports/R/data " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void WeeklyReportTaskIsCreatedAndDeleted()
        {
            // SchedulerControllerViewModel adds a task from the scheduler wizard and deletes the selected ones.
            var typeId = Guid.NewGuid();
            ScheduledReportCreateTaskRequestV2 created = null;
            ObjectIdsRequest deleted = null;
            using (var server = new Server((path, body) =>
            {
                if (path.EndsWith("/create/v3"))
                {
                    created = Wire.Deserialize<ScheduledReportCreateTaskRequestV2>(new ReportSchedulingReader(), body);
                    return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectIdResponse(true, 12));
                }
                deleted = Wire.Deserialize<ObjectIdsRequest>(new ObjectOperationsReader(), body);
                return Wire.SerializeBase64(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
            }))
            {
                var repository = new Scout.Plugins.Core.Client.Reports.HttpReportSchedulingClientRepository(Connect(server));
                var template = new ScheduledReportSettingsTemplateData(Guid.NewGuid(), typeId, "Fuel", null, null, ReportDataSourceType.Statistics, "ru-RU", "ru-RU", "Europe/Moscow");

                Assert.Equal(12, repository.CreateScheduledReportTask(new ScheduledReportCreateTaskRequestV2("Weekly fuel", "body", true,
                    new ScheduledReportTargetCollectionDto(new ScheduledReportTargetInfo(ReportTargetType.Unit, ReportTargetCardinality.Many), new ReadOnlyList<int>(new[] { 7 })),
                    new ReadOnlyList<ScheduledReportSettingsTemplateData>(new[] { template }), SchedulingPeriod.Weekly, new SchedulingWeeklyPeriodSettings { BuildDay = DayOfWeek.Monday, BuildTime = TimeSpan.FromHours(6) },
                    ReportRenderFormat.Xlsx, new ReadOnlyList<string>(new[] { "a@b.c" }), new ReadOnlyList<string>(), "ru-RU", "ru-RU", "Europe/Moscow", null)).Id);
                var weekly = (SchedulingWeeklyPeriodSettings)created.TimeSettings;
                Assert.Equal(new object[] { "Weekly fuel", 7, typeId, DayOfWeek.Monday, TimeSpan.FromHours(6), "a@b.c", null },
                    new object[] { created.Name, created.ReportTargets.TargetIds.Single(), created.Templates.Single().ReportTypeId, weekly.BuildDay, weekly.BuildTime, created.EMails.Single(), created.CustomMailTemplateId });

                Assert.True(repository.DeleteReportTasks(new ObjectIdsRequest(new[] { 12 })).Result);
                Assert.Equal(new[] { 12 }, deleted.Ids);
                Assert.Equal(new[] { "POST /V3/report_tasks/W/create/v3 ", "DELETE /V3/report_tasks/W/v3 " }, server.Requests.ToArray());
            }
        }

        [Fact]
        public void ClonedReportTypeKeepsTheTemplatesOfItsSource()
        {
            // ReportsModel hands out clones of the report types it keeps.
            var typeId = Guid.NewGuid();
            var template = new Scout.Plugins.Core.Client.Reports.ReportSettingsTemplateInfo(Guid.NewGuid(), typeId, "Fuel", null, null);
            var source = new Scout.Plugins.Core.Client.Reports.ReportTypeInfo(typeId, "Fuel", "", Scout.Plugins.Core.Client.Reports.DataSources.ClientReportDataSource.RawData, new ReadOnlyList<Scout.Plugins.Core.Client.Reports.ReportSettingsTemplateInfo>(new[] { template }), template.Id, null);

            var clone = source.Clone();

            Assert.Same(template, source.Templates.Single());
            Assert.NotSame(template, clone.Templates.Single());
            Assert.Equal("Fuel", clone.Templates.Single().Name);
        }
    }
}
