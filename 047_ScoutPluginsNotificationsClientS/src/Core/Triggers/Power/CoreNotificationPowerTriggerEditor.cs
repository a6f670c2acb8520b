/*
 * Builds the editing UI for a power notification trigger and turns that UI back into a condition.
 * The public parameterless instance is a factory whose CreateTriggerView makes a second instance
 * through the private constructor. That constructor spreads a condition over unit filter,
 * settings, geofence filter and time filter pages, and GetTriggerCondition reads them back. The
 * only trigger-specific value is the minimum event duration, which defaults to 10 minutes and is
 * edited through the settings view model. CreateCondition adapts other condition types without any
 * view.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Power;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Power
{
    public class CoreNotificationPowerTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        #region INotificationTriggerView implementation

        readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        readonly CoreNotificationPowerTriggerSettingsViewModel _settingsPage;

        /// <summary>
        /// Wraps the settings page's duration in a new minimum-duration condition. On the factory
        /// instance, or when the view model holds null, the duration falls back to 10 minutes. On
        /// the factory instance the null-conditional filter reads also give null.
        /// </summary>
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            return new CoreNotificationTriggerPowerCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinEventDuration ?? _defaultMinEventDuration),
                _unitFilterPage?.GetUnitsCondition(),
                _geofenceFilterPage?.GetGeofencesCondition(),
                _timeFilterPage?.GetTimeFilterCondition()
                );
        }

        /// <summary>
        /// Initialized before any constructor body runs, so CreateDefaultCondition can use it when
        /// called from the private constructor.
        /// </summary>
        readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromMinutes(10);

        #endregion INotificationTriggerView implementation


        #region INotificationTriggerEditor implementation

        public CoreNotificationPowerTriggerEditor() { }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationPowerTriggerEditor(condition);
        }

        private CoreNotificationPowerTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null or differently typed condition becomes the default. A typed condition with no
            // minimum duration still starts the view model at 10 minutes.
            var typedCondition = (condition as CoreNotificationTriggerPowerCondition) ?? CreateDefaultCondition();

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(typedCondition.UnitFilter);
            // The geofence filter is edited here and returned by GetTriggerCondition.
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(typedCondition.GeofenceFilter, false, true);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(typedCondition.TimeFilter);
            var viewModel = new CoreNotificationPowerTriggerSettingsViewModel(typedCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);
            var view = new CoreNotificationPowerTriggerSettingsView { ViewModel = viewModel };
            
            _settingsPage = viewModel;

            // Pages are exposed in this order: unit filter, parameters, geofence filter, time
            // filter.
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Properties.Resources.CommonTrigger_Parameters_Title, view, viewModel),
                _geofenceFilterPage.Page,
                _timeFilterPage.Page
            });
        }

        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Properties.Resources.Trigger_Power_DefaultContent_Header, Properties.Resources.Trigger_Power_DefaultContent_ShortText, Properties.Resources.Trigger_Power_DefaultContent_LongText);
        }

        CoreNotificationTriggerPowerCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerPowerCondition(new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration), null, null, null);
        }

        /// <summary>
        /// Null gives a new default, and a power condition is returned as the same instance. Any
        /// other pattern keeps whichever of its minimum duration, unit, geofence and time
        /// sub-conditions pattern.Get finds, and takes the rest from the default. For example, a
        /// pattern with only a 30-second duration condition yields that duration with the default's
        /// filters.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            var defaultCondition = CreateDefaultCondition();
            if (pattern == null)
            {
                return defaultCondition;
            }

            if (pattern is CoreNotificationTriggerPowerCondition typedCondition)
            {
                return typedCondition;
            }

            var minEventDurationCondition = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
            var unitFilterCondition = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var geofenceFilterCondition = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            var timeFilterCondition = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
            return new CoreNotificationTriggerPowerCondition(minEventDurationCondition, unitFilterCondition, geofenceFilterCondition, timeFilterCondition);
        }
        #endregion INotificationTriggerEditor implementation
    }
}
