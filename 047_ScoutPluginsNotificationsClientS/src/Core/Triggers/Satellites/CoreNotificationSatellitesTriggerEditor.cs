/*
 * Edits the satellite-count notification trigger. The condition it builds holds a minimum
 * satellite count, a minimum event duration and optional unit, geofence and time filters, shown to
 * the user as four pages. An instance made by the public constructor acts as a factory:
 * CreateTriggerView builds a separate instance through the private constructor, which seeds each
 * page from the given condition or from defaults. GetTriggerCondition reads those pages back into
 * a new condition. CreateCondition converts a condition from another trigger type, keeping the
 * shared sub-conditions and filling the rest with defaults.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Satellites;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Satellites
{
	public class CoreNotificationSatellitesTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
	{
		#region Default parameters values
		/// <summary>
		/// Fallbacks used when no condition or settings page supplies a value, both for brand-new
		/// triggers and for the factory instance.
		/// </summary>
		private readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromMinutes(10);
		private readonly int _defaultMinSatelliteCount = 4;
		#endregion

		#region INotificationTriggerEditor implementation
		/// <summary>
		/// triggerId is ignored. A condition that is not a satellites condition, including null,
		/// opens the pages with default values.
		/// </summary>
		INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
		{
			return new CoreNotificationSatellitesTriggerEditor(condition);
		}
		#endregion

		#region INotificationTriggerView implementation
		/// <summary>
		/// Null on an instance made by the public constructor, because only the private constructor
		/// fills _pages.
		/// </summary>
		IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages
		{
			get { return _pages; }
		}

		/// <summary>
		/// On a factory instance every page field is null, so the result has 4 satellites, 10
		/// minutes and null filters. On a view instance the values come from the pages. An emptied
		/// count field (null) still falls back to 4.
		/// </summary>
		INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
		{
			int satelliteCount = _settingsPage?.MinSatelliteCount ?? _defaultMinSatelliteCount;
			TimeSpan eventDuration = _settingsPage?.MinEventDuration ?? _defaultMinEventDuration;
			
			return new CoreNotificationTriggerSatellitesCondition(
				satelliteCount,
				new CoreNotificationTriggerMinEventDurationCondition(eventDuration),
				_unitFilterPage?.GetUnitsCondition(),
				_geofenceFilterPage?.GetGeofencesCondition(),
				_timeFilterPage?.GetTimeFilterCondition()
				);
		}
		#endregion

		#region INotificationTriggerEditor implementation
		NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
		{
			return new NotificationMessageDefaultContent(
				Resources.Trigger_Satellites_DefaultContent_Header,
				Resources.Trigger_Satellites_DefaultContent_ShortText,
				Resources.Trigger_Satellites_DefaultContent_LongText
				);
		}
		#endregion

		#region Open new trigger
		public CoreNotificationSatellitesTriggerEditor()
		{ }
		#endregion

		#region Open existing trigger
		private CoreNotificationSatellitesTriggerEditor(INotificationTriggerCondition condition)
		{
			CoreNotificationTriggerSatellitesCondition sourceCondition = condition as CoreNotificationTriggerSatellitesCondition ?? CreateDefaultCondition();

			_unitFilterPage = new CoreNotificationTriggerUnitFilterPage(sourceCondition.UnitFilter);
			_geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(sourceCondition.GeofenceFilter, false, true);
			_timeFilterPage = new CoreNotificationTriggerTimeFilterPage(sourceCondition.TimeFilter);
			// A stored condition without a duration sub-condition opens with the 10-minute
			// default.
			CoreNotificationSatellitesTriggerSettingsViewModel settingsVm = new CoreNotificationSatellitesTriggerSettingsViewModel(sourceCondition.MinSatelliteCount, sourceCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);
			// The view only binds to the view model. The view model is kept as _settingsPage so
			// that GetTriggerCondition can read the entered values.
			CoreNotificationSatellitesTriggerSettingsView settingsView = new CoreNotificationSatellitesTriggerSettingsView()
			{
				ViewModel = settingsVm
			};
			_settingsPage = settingsVm;

			// Order of pages shown to the user: units, parameters, geofences, time.
			_pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] {
				_unitFilterPage.Page,
				new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsView, settingsVm),
				_geofenceFilterPage.Page,
				_timeFilterPage.Page
				});
		}
		#endregion

		#region Private
		private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

		private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
		private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
		private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
		private readonly CoreNotificationSatellitesTriggerSettingsViewModel _settingsPage;

		/// <summary>
		/// Filters are left null. The count and duration use the defaults above.
		/// </summary>
		private CoreNotificationTriggerSatellitesCondition CreateDefaultCondition()
		{
			CoreNotificationTriggerMinEventDurationCondition eventDurationCondition = new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration);
			return new CoreNotificationTriggerSatellitesCondition(_defaultMinSatelliteCount, eventDurationCondition, null, null, null);
		}
		#endregion

		#region Condition from pattern
		/// <summary>
		/// Null gives the defaults, and a satellites condition is returned unchanged. Any other
		/// condition keeps its duration and filter sub-conditions, found through Get, and the count
		/// always takes the default. Example: a pattern holding a 5-minute duration and a unit
		/// filter gives 4 satellites, 5 minutes, that unit filter, and null geofence and time
		/// filters.
		/// </summary>
		public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
		{
			CoreNotificationTriggerSatellitesCondition defaultCondition = CreateDefaultCondition();
			if (pattern == null) return defaultCondition;
			if (pattern is CoreNotificationTriggerSatellitesCondition) return pattern;

			CoreNotificationTriggerMinEventDurationCondition eventDurationCondition = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
			CoreNotificationTriggerUnitFilterCondition unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
			CoreNotificationTriggerGeofenceFilterCondition geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
			CoreNotificationTriggerTimeFilterCondition timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

			return new CoreNotificationTriggerSatellitesCondition(defaultCondition.MinSatelliteCount, eventDurationCondition, unitFilter, geofenceFilter, timeFilter);
		}
		#endregion
	}
}
