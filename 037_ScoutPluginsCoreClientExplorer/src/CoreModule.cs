/*
 * Wires the core client features into shared controller singletons and drives a fixed set of child
 * modules through the plugin lifecycle. Plug registers an authorizer, settings entries, statistics
 * serializers and aggregators, report serializers, descriptors and editors, and device
 * descriptors, then plugs each child module. UnPlug removes the same entries by id. When a login
 * succeeds, a handler makes the authorizer's connection current and registers HTTP-backed
 * repositories built on it. Start reads state that Plug creates: it starts the child modules one
 * by one on the UI thread from a background task, then may start a cluster connection keeper, and
 * Stop tears these down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Scout.Explorer.Modules.GeoZones;
using Scout.Explorer.Modules.OnlineData;
using Scout.Explorer.Modules.Tracks;
using Scout.Explorer.Modules.Units;
using Scout.Explorer.Modules.Units.UnitGroups;
using Scout.Explorer.Modules.Reports;
using Scout.Explorer.Modules.Charts;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Explorer.Branding;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.Email;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Scout.Infrastructure.Repositories;
using Scout.Platform.Metadata.ClientLimitations;
using Scout.Plugins.Core.Client.Capabilities;
using Scout.Plugins.Core.Client.ClientTelemetry;
using Scout.Plugins.Core.Client.Email;
using Scout.Plugins.Core.Client.Reports;
using Scout.Plugins.Core.Client.Settings;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using Scout.Plugins.Core.Client.Quickeports;
using Scout.Plugins.Core.Client.UnitProfiles;
using Scout.Plugins.Core.Client.Modules;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Client.Scopes;
using Scout.Plugins.Core.Client.Explorer.VewSettings;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.CoreHttpRepositories;
using Scout.Plugins.Core.CoreReports;
using Scout.Plugins.Core.CoreReports.Rdm;
using Scout.Plugins.Core.CoreReports.Rdm.Serialization;
using Scout.Plugins.Core.CoreReports.Rff;
using Scout.Plugins.Core.CoreReports.Rff.Serialization;
using Scout.Plugins.Core.CoreReports.Rfd;
using Scout.Plugins.Core.CoreReports.Rfd.Serialization;
using Scout.Plugins.Core.CoreReports.Rgv;
using Scout.Plugins.Core.CoreReports.Rgv.Serialization;
using Scout.Plugins.Core.CoreReports.Rmp;
using Scout.Plugins.Core.CoreReports.Rmp.Serialization;
using Scout.Plugins.Core.CoreReports.Rmps;
using Scout.Plugins.Core.CoreReports.Rmps.Serialization;
using Scout.Plugins.Core.CoreReports.Rsb;
using Scout.Plugins.Core.CoreReports.Rsb.Serialization;
using Scout.Plugins.Core.CoreStatistics;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snf;
using Scout.Plugins.Core.CoreStatistics.Navigation.Snv;
using Scout.Plugins.Core.CoreStatistics.Sfce;
using Scout.Plugins.Core.CoreStatistics.Smm;
using Scout.Plugins.Core.CoreStatistics.Ss;
using Scout.Plugins.Core.CoreStatistics.Stp;
using Scout.Plugins.Core.CoreStatistics.Stpm;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;
using Scout.Plugins.Core.DriverTokens;
using Scout.Plugins.Core.DriverTokens.Core;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Geocoding;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Geofences;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;
using Scout.Plugins.Core.Statistics.Serialization;
using Scout.Explorer.Modules.Reports.CoreReports.Rdm;
using Scout.Explorer.Modules.Reports.CoreReports.Rff;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd;
using Scout.Explorer.Modules.Reports.CoreReports.Rgv;
using Scout.Explorer.Modules.Reports.CoreReports.Rmp;
using Scout.Explorer.Modules.Reports.CoreReports.Rmps;
using Scout.Explorer.Modules.Reports.CoreReports.Rsb;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Client.Explorer.AddressSearch;
using Scout.Plugins.Core.Client.ChartStatistics;

namespace Scout.Plugins.Core.Client.Explorer
{
	/// <summary>
	/// Composite plugin: it owns child IPlugin modules and forwards each lifecycle call to them,
	/// adding its own registrations before or after the forwarding.
	/// </summary>
	public class CoreModule : IPlugin
	{
		/// <summary>
		/// Child modules keyed by module id; the key is what Start passes to the branding check
		/// that decides whether a module may start for a non-admin user.
		/// </summary>
		private readonly Dictionary<Guid, IPlugin> _modules;

		/// <summary>
		/// Created once in the constructor and reused: Plug registers it, UnPlug unregisters it,
		/// and both the login handler and Start read its Connection.
		/// </summary>
		private readonly Login.CoreAuthorizer _authorizer;

		/// <summary>
		/// Kept as a field, unlike the other report editors, because Start calls Init on it and
		/// Stop calls Uninit; it stays null until RegisterReports runs inside Plug.
		/// </summary>
		private RfdReportEditor _rfdReportEditor;
		/// <summary>
		/// Set by Plug with editing on; Start may later turn editing off. Null if Plug has not run,
		/// which Start checks.
		/// </summary>
		private UnitGroupsSettingInfo _unitSettingsInfo;
		/// <summary>
		/// Created only inside Start's background task and only for a cluster connection, so Stop
		/// must tolerate null here.
		/// </summary>
		private ScoutClusterConnectionKeeper _connectionKeeper;

		/// <summary>
		/// Initializes a new instance of the <see cref="CoreModule" /> class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CoreModule()
		{
			// The module set is fixed at construction; nothing in this class adds or removes
			// entries later, so Plug, Start, Stop and UnPlug all iterate the same seven modules.
			this._modules = new Dictionary<Guid, IPlugin>
				{
					{CoreStudioModuleId.OnlineDataModuleId, new OnlineDataModule()},
					{CoreStudioModuleId.TrackModuleId, new TracksModule()},
					{CoreStudioModuleId.ChartsModuleId, new ChartsModule()},
					{CoreStudioModuleId.ReportsModuleId, new ReportsModule()},
					{CoreStudioModuleId.GeozonesModuleId, new GeoZonesModule()},
					{CoreStudioModuleId.DriversModuleId, new Drivers.DriversModule()},
					{CoreStudioModuleId.AddressSearchModuleId, new AddressSearch.AddressSearchModule()},
				};

			// Must exist before Plug, which registers it, and before any login, whose handler
			// reads its Connection.
			this._authorizer = new Login.CoreAuthorizer();

			// Subscribing here rather than in Plug means the repository registrations run whenever
			// the shared controller raises a successful login.
			AuthorizationController.Instance.LoginSucceededEvent += this.OnLoginSucceeded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLoginSucceeded(object sender, EventArgs e)
		{
			// The connection the authorizer logged in with; every repository registered below is
			// constructed around this same value.
			ScoutHttpConnection connection = this._authorizer.Connection;

			// Only a non-null connection is flagged for authorization and made current; the
			// repository registrations below run either way.
			if (connection != null)
			{
				// Set before the connection is shared, so requests made through any repository
				// built on it use authorization from the start.
				connection.UseAuthorization = true;
				ScoutServerConnection.Instance.SetCurrentConnection(connection);
			}

			// Each registration goes through the null-conditional operator, so with no
			// RepositoryController instance every registration is silently skipped rather than
			// throwing.
			RepositoryController.Instance?.RegisterRepository<Capabilities.ICapabilityRepository>(new Client.Capabilities.HttpCapabilityRepository(connection));

			RepositoryController.Instance?.RegisterRepository<IClientTelemetryRepository>(new HttpClientTelemetryRepository(connection));
			// ContinueWith without options runs the telemetry update after the capability update
			// finishes, whether that task succeeded or faulted; neither task is awaited, so this
			// handler returns before either completes.
			CapabilityModel.Instance.UpdateSettingsAsync()
				.ContinueWith(x => ClientTelemetryModel.Instance?.UpdateSettingsAsync());

			// One instance is built here so that the same object can be registered below under
			// both the drivers and driver-sessions interfaces.
			var driversRepo = new HttpDriversRepository(connection);

			RepositoryController.Instance?.RegisterRepository<IPackageRepository>(new HttpPackageRepository(connection));

			RepositoryController.Instance?.RegisterRepository<ILoginRepository>(new HttpLoginRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IScopesRepository>(new HttpScopesRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IReportsRepository>(new HttpReportsRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IStatisticsRepository>(new HttpStatisticsRepository(connection));
			RepositoryController.Instance?.RegisterRepository<ITrackStatisticsRepository>(new HttpTrackStatisticsRepository(connection));
			// TrackStatisticsProxyModel sends XL accounts' track statistics through this one.
			RepositoryController.Instance?.RegisterRepository<ITrackFastStatisticsRepository>(new HttpTrackFastStatisticsRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IOnlineDataRepository2>(new HttpOnlineDataRepository2(connection));

			RepositoryController.Instance?.RegisterRepository<IUnitsRepository>(new HttpUnitsRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IGeozonesRepository>(new HttpGeozonesRepository(connection));
			RepositoryController.Instance?.RegisterRepository<ISettingsRepository>(new HttpSettingsRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IEmailRepository>(new EmailManager());
			// Both registrations share driversRepo, so lookups through either interface reach one
			// object.
			RepositoryController.Instance?.RegisterRepository<IDriversRepository>(driversRepo);
			RepositoryController.Instance?.RegisterRepository<IDriverSessionsRepository>(driversRepo);
			RepositoryController.Instance?.RegisterRepository<ICustomDataRepository>(new HttpCustomDataRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IGeocodingRepository>(new GeocodingHttpRepository(connection));
			// The client-side pair (045), which ReportsModel asks the controller for; 044 has a
			// namesake pair in Scout.Plugins.Core.Reports.
			RepositoryController.Instance?.RegisterRepository<Client.Reports.IReportsClientRepository>(new Client.Reports.HttpReportsClientRepository(connection));
			RepositoryController.Instance?.RegisterRepository<Client.Reports.IReportSchedulerClientRepository>(new Client.Reports.HttpReportSchedulingClientRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IQuickeportClientRepository>(new HttpQuickeportClientRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IGeofencesRepository>(new HttpGeofencesRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IUnitProfileClientRepository>(new HttpUnitProfileClientRepository(connection));
			RepositoryController.Instance?.RegisterRepository<IChartStatisticsClientRepository>(new HttpChartStatisticsClientRepository(connection));

			// Runs last, after every repository is registered, since the models' loads follow the
			// repository registrations in order.
			UnitsModel.Instance.LoadScopesUnitsCountCache();
			ScopesModel.Instance.LoadAccountInfo();
		}

		/// <summary>
		/// Plugs this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Plug()
		{
			// The authorizer is registered first so the controller can use it for login; its
			// success then triggers OnLoginSucceeded.
			AuthorizationController.Instance.RegisterAuthorizer(this._authorizer);
			SettingsController.Instance.RegisterSettingsInfo(new IconsSettingInfo());
			// Editing starts enabled; Start revisits CanEdit once the user's admin status is
			// known.
			this._unitSettingsInfo = new UnitGroupsSettingInfo { IsInDefaultView = true, CanEdit = true };
			SettingsController.Instance.RegisterSettingsInfo(this._unitSettingsInfo);
			SettingsController.Instance.RegisterSettingsInfo(new ViewSettingInfo { IsInDefaultView = true });

			// Paired with the unregister call at the end of UnPlug, keyed by the same token system
			// id.
			DriverTokenConverterController.Instance.RegisterDriverTokenConverter(CoreTokenSystemId.TokenSystemId, new DefaultDriverTokenConverter());

			// Statistics, reports and devices are registered before any child module is plugged,
			// so their ids are present in the controllers when the modules' Plug methods run.
			RegisterStatistics();

			RegisterReports();

			RegisterDevices();

			// Each module is plugged in its own try block, so an exception from one is logged and
			// the remaining modules are still plugged; a null module is skipped.
			foreach (var localModule in this._modules)
			{
				try
				{
					localModule.Value?.Plug();
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog?.ErrorException(e);
				}
			}

			// Registered after the child modules are plugged, keyed by the field validation custom
			// type id.
			CustomDataSerializationController.Instance.RegisterCustomDataSerializer(FieldValidationIds.FieldValidationCustomTypeId, new FieldValidationSerializer());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void RegisterDevices()
		{
			// Twelve device types are each registered by their constant; UnregisterDevices removes
			// the same twelve constants.
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt500, new ScoutMt500DeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt600, new ScoutMt600DeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700, new ScoutMt700DeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700_285, new ScoutMt700_285DeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt700_Dvr, new ScoutMt700_DvrDeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutAt100, new ScoutAt100DeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutBeacon, new ScoutBeaconDeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutNavigator, new ScoutNavigatorDeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutOpen, new ScoutOpenDeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.Egts, new EgtsDeviceTypeDescriptor());
			DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.GelixLite, new GelixLiteDeviceTypeDescriptor());
		    DeviceTypeDescriptionController.Instance.RegisterDescriptor(ScoutDevices.ScoutMt850_860, new ScoutMt850_860DeviceTypeDescriptor());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void RegisterStatistics()
		{
			// Seven statistics ids each get a serializer and an aggregator registered under the
			// same id; UnregisterStatistics removes both halves for the same seven ids.
			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.NavigationValidation, new NavigationValidationStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.NavigationValidation, new NavigationValidationStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.NavigationFiltration, new NavigationFiltrationStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.NavigationFiltration, new NavigationFiltrationStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.Sensors, new SensorsStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.Sensors, new SensorsStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.TrackPeriods, new TrackPeriodsStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.TrackPeriods, new TrackPeriodsStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.TrackPeriodsMileage, new TrackPeriodsMileageStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.TrackPeriodsMileage, new TrackPeriodsMileageStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.MotorModes, new MotorModesStatisticsSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.MotorModes, new MotorModesStatisticsAggregator());

			StatisticsSerializationController.Instance.RegisterSerializer(CoreStatisticsId.FuelConsumptionEstimate, new FuelConsumptionEstimateSerializer());
			StatisticsAggregationController.Instance.RegisterAggregator(CoreStatisticsId.FuelConsumptionEstimate, new FuelConsumptionEstimateAggregator());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UnregisterStatistics()
		{
			// Removal is by id only, mirroring RegisterStatistics pair for pair.
			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.NavigationValidation);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.NavigationValidation);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.NavigationFiltration);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.NavigationFiltration);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.Sensors);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.Sensors);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.TrackPeriods);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.TrackPeriods);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.TrackPeriodsMileage);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.TrackPeriodsMileage);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.MotorModes);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.MotorModes);

			StatisticsSerializationController.Instance.UnregisterSerializer(CoreStatisticsId.FuelConsumptionEstimate);
			StatisticsAggregationController.Instance.UnregisterAggregator(CoreStatisticsId.FuelConsumptionEstimate);
		}

		/// <summary>
		/// Unplugs this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnPlug()
		{
			// Child modules are unplugged first, the reverse of Plug where they come last, each in
			// its own try block so one failure does not stop the others.
			foreach (var localModule in this._modules)
			{
				try
				{
					localModule.Value?.UnPlug();
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog?.ErrorException(e);
				}
			}
			
			// Must receive the same authorizer instance that Plug registered, which is why it is
			// kept in a field.
			AuthorizationController.Instance.UnRegisterAuthorizer(this._authorizer);
			// Settings entries are removed by their setting ids rather than by the instances Plug
			// registered.
			SettingsController.Instance.UnregisterSettingsInfo(IconsSetting.Id);
			SettingsController.Instance.UnregisterSettingsInfo(Units.UnitGroupsSetting.Id);
			SettingsController.Instance.UnregisterSettingsInfo(Client.Settings.ViewSetting.Id);

			// Unregistering by id needs no instances, so the report, statistics and device
			// teardown helpers only need the same id constants as their register counterparts.
			UnregisterReports();

			UnregisterStatistics();

			UnregisterDevices();

			DriverTokenConverterController.Instance.UnregisterDriverTokenConverter(CoreTokenSystemId.TokenSystemId);
		}

		/// <summary>
		/// Starts this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			// Stays false when there is no connection or no current session, so such a user is
			// treated as a non-admin by both the module loop and the CanEdit logic below.
			var isCurrentUserAdmin = false;
			var connection = this._authorizer.Connection;
			var session = connection?.GetCurrentSession();

			if (session != null)
			{
				isCurrentUserAdmin = session.IsAdmin();
			}

			// The background task lets Start return at once; the CanEdit update below runs on the
			// calling thread and may finish before any child module has started.
			Task.Factory.StartNew(() =>
			{
				// Modules start strictly one after another: the next one is not posted to the UI
				// thread until the previous one has signalled its event.
				foreach (var localModule in this._modules)
				{
					// One unsignalled event per module; the UI-thread callback sets it and the
					// background thread waits on it.
					var finishEvent = new ManualResetEvent(false);
					// The module's Start runs on the UI thread, while waiting happens on the
					// background thread, so the UI thread is never blocked by this loop.
					ThreadExtensions.BeginInvokeInUiThread(() =>
					{
						try
						{
							// Admins start every module. For a non-admin, a module whose id the
							// branding controller reports as overridden is skipped, but its event
							// is still set.
							if (isCurrentUserAdmin || !BrandingController.Instance.IsModuleOverriden(localModule.Key))
							{
								localModule.Value?.Start();
							}
						}
						catch (Exception e)
						{
							LogManager.ExceptionLog?.ErrorException(e);
						}
						finally
						{

							// Setting the event in finally means the background thread resumes
							// even when Start throws or the module is skipped; without it WaitOne
							// would never return.
							finishEvent.Set();
						}
					});
					// Blocks only the background thread until the UI-thread callback for this
					// module has finished.
					finishEvent.WaitOne();
				}

				// Called on the background thread after all modules have had their Start calls;
				// null if Plug did not register reports.
				this._rfdReportEditor?.Init();

				// The keeper is created only for a cluster connection; for others
				// _connectionKeeper stays null and Stop skips it.
				if (connection != null && connection.IsClusterConnection)
				{
					// Blocking here is acceptable because this runs on the background thread, not
					// the UI thread.
					var limitations = GetLimitationsSync();
					// Ping period and timeout come from the server-side client limitations rather
					// than constants in this class.
					this._connectionKeeper = new ScoutClusterConnectionKeeper(connection, limitations.PingPeriodMilliseconds, limitations.PingTimeoutMilliseconds);
					this._connectionKeeper.Start();
				}
			});

			// Null when Start runs without a prior Plug, in which case no edit rights are changed.
			if (this._unitSettingsInfo != null)
			{
				// Example: a non-admin whose branding overrides the unit settings module gets
				// CanEdit false; a non-admin without the override keeps the value already set,
				// which Plug set to true; an admin always gets true.
				if (!isCurrentUserAdmin)
				{
					if (BrandingController.Instance.IsModuleOverriden(CoreStudioModuleId.UnitSettingsModuleId))
					{
						this._unitSettingsInfo.CanEdit = false;
					}
				}
				else
				{
					this._unitSettingsInfo.CanEdit = true;
				}
			}
		}

		/// <summary>
		/// Stops this instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			// The editor is uninitialized before the child modules stop, mirroring Start, where
			// Init runs after them.
			this._rfdReportEditor?.Uninit();

			// Each module is stopped in its own try block, so one failure is logged and the rest
			// still stop.
			foreach (var localModule in this._modules)
			{
				try
				{
					localModule.Value?.Stop();
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog?.ErrorException(e);
				}
			}

			// Null when the connection was not a cluster connection or the background task in
			// Start has not yet created the keeper.
			this._connectionKeeper?.Stop();
		}

		/// <summary>
		/// Gets the id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScoutId GetId()
		{
			// The plugin identity is the core package id constant, independent of any instance
			// state.
			return CoreScoutId.StudioPackageId;
		}

		/// <summary>
		/// Registers the reports.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RegisterReports()
		{
			// Seven report ids each get three registrations, a serializer, a descriptor and an
			// editor, and UnregisterReports removes all three for the same seven ids.
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.FuelFlow, new RffReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.FuelingAndDefueling, new RfdReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.GeozoneVisits, new RgvReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.MovementAndParkings, new RmpReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.MovementAndParkingsSummary, new RmpsReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.StatisticsBundle, new RsbReportSerializer());
			ReportSerializationController.Instance.RegisterSerializer(CoreReportId.DeviceMessages, new RdmReportSerializer());

			// Each descriptor is also given its own report id, the same one it is registered
			// under.
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.MovementAndParkings, new RmpReportDescriptor(CoreReportId.MovementAndParkings));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.MovementAndParkingsSummary, new RmpsReportDescriptor(CoreReportId.MovementAndParkingsSummary));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.FuelingAndDefueling, new RfdReportDescriptor(CoreReportId.FuelingAndDefueling));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.GeozoneVisits, new RgvReportDescriptor(CoreReportId.GeozoneVisits));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.StatisticsBundle, new RsbReportDescriptor(CoreReportId.StatisticsBundle));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.DeviceMessages, new RdmReportDescriptor(CoreReportId.DeviceMessages));
			ReportDescriptionController.Instance.RegisterDescriptor(CoreReportId.FuelFlow, new RffReportDescriptor(CoreReportId.FuelFlow));

			// Editors other than the one below are created inline and not kept, since nothing else
			// in this class calls them.
			ReportViewController.Instance.RegisterEditor(CoreReportId.FuelFlow, new RffReportEditor());

			// Kept in a field so Start and Stop can call Init and Uninit on the same instance that
			// is registered.
			this._rfdReportEditor = new RfdReportEditor();
			ReportViewController.Instance.RegisterEditor(CoreReportId.FuelingAndDefueling, this._rfdReportEditor);

			ReportViewController.Instance.RegisterEditor(CoreReportId.GeozoneVisits, new RgvReportEditor());
			ReportViewController.Instance.RegisterEditor(CoreReportId.MovementAndParkings, new RmpReportEditor());
			ReportViewController.Instance.RegisterEditor(CoreReportId.MovementAndParkingsSummary, new RmpsReportEditor());
			ReportViewController.Instance.RegisterEditor(CoreReportId.StatisticsBundle, new RsbReportEditor());
			ReportViewController.Instance.RegisterEditor(CoreReportId.DeviceMessages, new RdmReportEditor());
		}

		/// <summary>
		/// Deregisters the reports.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UnregisterReports()
		{
			// Removal is by id in each of the three controllers, so the instances created in
			// RegisterReports need not be kept.
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.FuelFlow);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.FuelingAndDefueling);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.GeozoneVisits);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.MovementAndParkings);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.MovementAndParkingsSummary);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.StatisticsBundle);
			ReportSerializationController.Instance.UnregisterSerializer(CoreReportId.DeviceMessages);

			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.FuelFlow);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.FuelingAndDefueling);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.GeozoneVisits);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.MovementAndParkings);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.MovementAndParkingsSummary);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.StatisticsBundle);
			ReportDescriptionController.Instance.UnregisterDescriptor(CoreReportId.DeviceMessages);

			ReportViewController.Instance.UnregisterEditor(CoreReportId.FuelFlow);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.FuelingAndDefueling);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.GeozoneVisits);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.MovementAndParkings);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.MovementAndParkingsSummary);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.StatisticsBundle);
			ReportViewController.Instance.UnregisterEditor(CoreReportId.DeviceMessages);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnregisterDevices()
		{
			// Mirrors RegisterDevices constant for constant.
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt500);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt600);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt700);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt700_285);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt700_Dvr);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutAt100);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutBeacon);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutNavigator);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutOpen);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.Egts);
			DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.GelixLite);
		    DeviceTypeDescriptionController.Instance.UnregisterDescriptor(ScoutDevices.ScoutMt850_860);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static ClientLimitationMetadataView GetLimitationsSync()
		{
			// Blocks on the task's Result; if the task faults, Result throws an AggregateException
			// that propagates out of Start's background task before the keeper is created.
			var capabilities = CapabilityModel.Instance.GetCapabilitiesAsync(ClientLimitationMetadataView.Key).Result;
			return new ClientLimitationMetadataView(capabilities);
		}
	}
}
