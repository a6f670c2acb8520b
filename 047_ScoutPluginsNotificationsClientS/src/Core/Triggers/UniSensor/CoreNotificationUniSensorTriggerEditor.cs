/*
 * Builds and edits the uni-sensor notification trigger condition. The instance from the public
 * constructor acts as a factory: CreateTriggerView makes a separate instance through the private
 * constructor, which splits a condition into unit, parameters, geofence and time-filter pages.
 * GetTriggerCondition on that view then builds a new condition from the pages' current values.
 * CreateCondition turns an arbitrary pattern condition into this trigger's condition type and
 * fills any missing parts from a default. GetDefaultMessageContent supplies the header and texts
 * from resources.
 */
using System;
using System.Windows;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.UniSensor
{
    public class CoreNotificationUniSensorTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        private readonly bool _defaultActivationCondition;
        private readonly CoreNotificationUniSensorTriggerSettingsViewModel _settingsPage;
        private readonly global::Scout.Plugins.Core.Sensors.SensorType? _defaultFilterSensor;
        /// <summary>
        /// Zero seconds, used wherever no duration is available, both when reading a condition into
        /// the pages and when building one from them.
        /// </summary>
        private readonly TimeSpan _defaultMinDuration = TimeSpan.FromSeconds(0);
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;

        System.Collections.Generic.IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        //TRIGGER EDITOR
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            // On an instance from the public constructor every page field is null, so the
            // null-conditional calls yield null filters, a zero minimum duration and
            // _defaultActivationCondition. A null MinDuration on the settings page also falls back
            // to zero.
            return new CoreNotificationTriggerUniSensorCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinDuration ?? _defaultMinDuration),
                _unitFilterPage?.GetUnitsCondition(),
                _geofenceFilterPage?.GetGeofencesCondition(),
                _timeFilterPage?.GetTimeFilterCondition(),
                _settingsPage?.GetSensorTypeFilter(),
                _settingsPage?.GetNameFilter(),
                new CoreNotificationTriggerActivationFilterCondition(_settingsPage?.GetActivationFilter() ?? _defaultActivationCondition)
            );
        }

        /// <summary>
        /// triggerId is ignored; each call returns a new view whose pages are built from condition.
        /// </summary>
        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationUniSensorTriggerEditor(condition);
        }

        public CoreNotificationUniSensorTriggerEditor()
        {}

        //TRIGGER VIEW EDITOR
        private CoreNotificationUniSensorTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null condition, or one of another type, falls back to the default condition. The
            // pages below therefore always receive a uni-sensor condition, though its individual
            // filters may be null.
            CoreNotificationTriggerUniSensorCondition triggerCondition = (condition as CoreNotificationTriggerUniSensorCondition) ?? CreateDefaultCondition();

            this._unitFilterPage = new CoreNotificationTriggerUnitFilterPage(triggerCondition.UnitFilter);
            this._geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(triggerCondition.GeofenceFilter, false, true);
            this._timeFilterPage = new CoreNotificationTriggerTimeFilterPage(triggerCondition.TimeFilter);

            CoreNotificationUniSensorTriggerSettingsViewModel creatorViewModel =
                    new CoreNotificationUniSensorTriggerSettingsViewModel(triggerCondition.MinEventDuration?.Duration ?? _defaultMinDuration, 
                                                                            triggerCondition.SensorTypeFilter, triggerCondition.NameFilter,
                                                                            triggerCondition.ActivationFilter?.IsTriggeringOnlyInsideGeofence ?? this._defaultActivationCondition);

            CoreNotificationUniSensorTriggerSettingsView settingPage = new CoreNotificationUniSensorTriggerSettingsView { ViewModel = creatorViewModel };

            // The view exposes its pages in this order: units, parameters, geofence, time.
            this._pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                this._unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingPage, creatorViewModel),
                this._geofenceFilterPage.Page,
                this._timeFilterPage.Page
            });
            // This is the same view model that is bound to the parameters page, so
            // GetTriggerCondition reads whatever has been edited there.
            this._settingsPage = creatorViewModel;
        }

        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(
                                Resources.Trigger_UniversalSensor_DefaultContent_Header, 
                                Resources.Trigger_UniversalSensor_DefaultContent_ShortText, 
                                Resources.Trigger_UniversalSensor_DefaultContent_LongText);
        }

        /// <summary>
        /// Only the zero minimum duration and _defaultFilterSensor are set; the unit, geofence,
        /// time, name and activation filters are left null.
        /// </summary>
        private CoreNotificationTriggerUniSensorCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerUniSensorCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_defaultMinDuration), null, null, null, _defaultFilterSensor, null, null);
        }

        /// <summary>
        /// A null pattern yields the default, and a pattern already of the uni-sensor type is
        /// returned as the same object.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            CoreNotificationTriggerUniSensorCondition defaultCondition = CreateDefaultCondition();
            if (pattern == null)
            {
                return defaultCondition;
            }

            if (pattern is CoreNotificationTriggerUniSensorCondition condition)
            {
                return condition;
            }

            // For any other pattern, each sub-condition the pattern holds (looked up by type with
            // Get) is reused, and each missing one comes from the default. The sensor-type and
            // name filters are never looked up in the pattern, so they always come from the
            // default.
            CoreNotificationTriggerMinEventDurationCondition min = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>();
            if (min == null)
            {
                min = defaultCondition.MinEventDuration;
            }

            CoreNotificationTriggerUnitFilterCondition unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;

            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;

            CoreNotificationTriggerTimeFilterCondition timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

            CoreNotificationTriggerActivationFilterCondition activationFilter = pattern.Get<CoreNotificationTriggerActivationFilterCondition>() ?? defaultCondition.ActivationFilter;
            return new CoreNotificationTriggerUniSensorCondition(min, unitFilter, geofenceFilter, timeFilter,
                                                defaultCondition.SensorTypeFilter, defaultCondition.NameFilter, activationFilter);
        }
    }
}
