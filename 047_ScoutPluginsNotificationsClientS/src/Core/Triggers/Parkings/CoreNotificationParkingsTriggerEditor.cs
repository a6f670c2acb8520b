/*
 * Builds the editor for parking notification triggers, which has only a minimum event duration
 * plus unit, geofence and time filters. CreateTriggerView makes a new instance per trigger. That
 * instance's four pages are seeded from a parkings condition, or from a default with a 10-minute
 * duration and no filters. GetTriggerCondition reads the pages back into a new parkings condition,
 * and CreateCondition turns any pattern into one.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Parkings;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Parkings
{
    public class CoreNotificationParkingsTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Ten-minute default, used by the default condition and whenever the settings page gives
        /// no value.
        /// </summary>
        private readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Only the private constructor fills these, so they stay null on an instance made by the
        /// public constructor.
        /// </summary>
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        private readonly CoreNotificationParkingsTriggerSettingsViewModel _settingsPage;

        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        public CoreNotificationParkingsTriggerEditor()
        {

        }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            // Each call returns a fresh editor that owns its own pages.
            return new CoreNotificationParkingsTriggerEditor(condition);
        }

        /// <summary>
        /// Any condition that is not a parkings condition, null included, is replaced by the
        /// default. The pages then open with 10 minutes and no filters.
        /// </summary>
        private CoreNotificationParkingsTriggerEditor(INotificationTriggerCondition condition)
        {
            // use condition if provided; otherwise use default condition
            var parkingsCondition = condition as CoreNotificationTriggerParkingsCondition ?? CreateDefaultCondition();

            // create filtering pages
            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(parkingsCondition.UnitFilter);
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(parkingsCondition.GeofenceFilter, false, true);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(parkingsCondition.TimeFilter);

            // create settings page
            var parametersViewModel = new CoreNotificationParkingsTriggerSettingsViewModel(parkingsCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);
            // A null duration on the condition also becomes 10 minutes. The view model is the
            // view's DataContext and is also kept in _settingsPage, which GetTriggerCondition
            // reads.
            var parametersView = new CoreNotificationParkingsTriggerSettingsView { ViewModel = parametersViewModel };
            _settingsPage = parametersViewModel;

            // create pages
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, parametersView, parametersViewModel),
                _geofenceFilterPage.Page,
                _timeFilterPage.Page });
        }

        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(
                Resources.Trigger_Parkings_DefaultContent_Header,
                Resources.Trigger_Parkings_DefaultContent_ShortText,
                Resources.Trigger_Parkings_DefaultContent_LongText);
        }

        /// <summary>
        /// A 10-minute duration with no unit, geofence or time filter.
        /// </summary>
        private CoreNotificationTriggerParkingsCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerParkingsCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration),
                null, // unit filter - no units filter by default
                null, // geofence filter - no geofences filter by default...
                null // time filter - no time filter by default
            );
        }

        /// <summary>
        /// A cleared duration falls back to 10 minutes. On an instance without pages, all three
        /// filters are null.
        /// </summary>
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            return new CoreNotificationTriggerParkingsCondition(
                 new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinEventDuration ?? _defaultMinEventDuration),
                 _unitFilterPage?.GetUnitsCondition(),
                 _geofenceFilterPage?.GetGeofencesCondition(),
                 _timeFilterPage?.GetTimeFilterCondition()
             );
        }

        /// <summary>
        /// A null pattern gives the default. A parkings pattern comes back as the same instance.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {

            // create default condition
            CoreNotificationTriggerParkingsCondition defaultCondition = CreateDefaultCondition();

            // if pattern is null, return default condition
            if (pattern == null)
            {
                return defaultCondition;
            }

            // if pattern is CoreNotificationTriggerParkingsCondition, return pattern condition
            CoreNotificationTriggerParkingsCondition patternParkingsCondition = pattern as CoreNotificationTriggerParkingsCondition;
            if (patternParkingsCondition != null)
            {
                return patternParkingsCondition;
            }

            // if pattern is NOT CoreNotificationTriggerParkingsCondition, extract conditions manually...
            // but it can be other condition derrived from INotificationTriggerCondition or null!

            // read pattern conditions of interest and use default ones if there are no such conditions in pattern
            CoreNotificationTriggerMinEventDurationCondition minEventDuration = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>();
            // Missing sub-conditions take the default's. For example, a pattern with only a unit
            // filter yields that filter, a 10-minute duration and null geofence and time filters.
            if (minEventDuration == null)
            {
                minEventDuration = defaultCondition.MinEventDuration;
            }

            CoreNotificationTriggerUnitFilterCondition unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            CoreNotificationTriggerTimeFilterCondition timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

            // create condition
            CoreNotificationTriggerParkingsCondition patternWrapperCondition = new CoreNotificationTriggerParkingsCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter,
                timeFilter
            );

            // return condition
            return patternWrapperCondition;
        }
    }
}
