/*
 * Edits a geofence-exit notification trigger through unit filter, parameters, geofence filter and
 * time filter pages; the parameters page holds the transition flag and the minimum event duration.
 * The instance made by the public constructor acts as a factory: CreateTriggerView builds a
 * separate editor around a stored condition, and only that editor has pages. GetTriggerCondition
 * assembles a CoreNotificationTriggerGeofenceExitsCondition from the pages. CreateCondition
 * converts a condition of another trigger type, keeping its shared filters and, from an enter
 * trigger, its transition flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences
{
    public class CoreNotificationGeofenceExitsTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        readonly CoreNotificationGeofenceExitsSettingsViewModel _settingsPage;

        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            // On the factory instance every field is null, so the result has no transition check,
            // null filters and a zero minimum duration.
            var checkEnter = _settingsPage?.IsTransitionRequired == true;
            var geofenceCondition = _geofenceFilterPage?.GetGeofencesCondition();
            var unitCondition = _unitFilterPage?.GetUnitsCondition();
            var timeCondition = _timeFilterPage?.GetTimeFilterCondition();
            // MinEventDuration is read as a nullable value through ?., and null falls back to zero
            // seconds, so the condition always carries a duration sub-condition.
            var minTimeConditionDuration = _settingsPage?.MinEventDuration;

            return new CoreNotificationTriggerGeofenceExitsCondition(checkEnter, 
                                                                     geofenceCondition,
                                                                     unitCondition,
                                                                     timeCondition,
                                                                     new CoreNotificationTriggerMinEventDurationCondition(minTimeConditionDuration ?? _defaultMinEventDuration));
        }

        /// <summary>
        /// Instance field initializers run before constructor bodies, so this zero is already set
        /// when the private constructor and CreateDefaultCondition read it.
        /// </summary>
        readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromSeconds(0);

        public CoreNotificationGeofenceExitsTriggerEditor()
        {
            // needs for export/import by MEF
        }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            // triggerId is ignored; each view is its own editor instance.
            return new CoreNotificationGeofenceExitsTriggerEditor(condition);
        }

        CoreNotificationGeofenceExitsTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null or foreign condition falls back to the default, which has no filters and a
            // zero duration.
            var geofenceTriggerCondition = condition as CoreNotificationTriggerGeofenceExitsCondition ?? CreateDefaultCondition();

            // A missing geofence filter becomes mode None with an empty id set, so the geofence
            // page always receives a non-null condition. The unit and time filters pass through
            // unchanged and may be null.
            var geofenceCheckMode = geofenceTriggerCondition.GeofenceFilter?.Mode ?? CoreNotificationTriggerGeofenceFilterConditionMode.None;
            var geofenceIds = geofenceTriggerCondition.GeofenceFilter?.Ids ?? new ReadOnlySet<int>();

            var geofenceFilterCondition = new CoreNotificationTriggerGeofenceFilterCondition(geofenceCheckMode, geofenceIds);

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(geofenceTriggerCondition.UnitFilter);
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(geofenceFilterCondition,
                                                                                true,  // добавить проверку нахождения в геозоне
                                                                                true); // добавить проверку нахождения вне выбранных геозон
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(geofenceTriggerCondition.TimeFilter);

            // A condition without a duration sub-condition shows zero.
            _settingsPage = new CoreNotificationGeofenceExitsSettingsViewModel(geofenceTriggerCondition.IsTransitionRequired,
                                                                               geofenceTriggerCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);

            var settingsPage = new CoreNotificationGeofenceExitsSettingsView
            {
                ViewModel = _settingsPage
            };

            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsPage, _settingsPage),

                _geofenceFilterPage.Page,
                _timeFilterPage.Page
            });
        }

        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Resources.Trigger_GeofenceExits_DefaultContent_Header,
                                                         Resources.Trigger_GeofenceExits_DefaultContent_ShortText,
                                                         Resources.Trigger_GeofenceExits_DefaultContent_LongText);
        }

        /// <summary>
        /// By default there is no transition check, no geofence, unit or time filter, and the
        /// minimum duration is zero.
        /// </summary>
        CoreNotificationTriggerGeofenceExitsCondition CreateDefaultCondition()
        {
            var minEventDuration = new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration);

            var condition =  new CoreNotificationTriggerGeofenceExitsCondition(false,
                                                                          null,
                                                                          null,
                                                                          null,
                                                                          minEventDuration);
            return condition;
        }

        /// <summary>
        /// A pattern of the same type is returned as the same instance, and other patterns are
        /// rebuilt from their filters. For example, an enter condition with IsTransitionRequired
        /// true and an OutsideGroup filter becomes an exit condition with the transition flag true
        /// and a null geofence filter.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        { 
            var defaultCondition = CreateDefaultCondition();
            if (pattern == null)
            {
                return defaultCondition;
            }

            if (pattern is CoreNotificationTriggerGeofenceExitsCondition)
            {
                return pattern;
            }

            // Each Get<T> result that is null falls back to the default's value: a zero duration
            // for MinEventDuration and null for the three filters.
            var minEventDuration = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
            var unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            var timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

            // The outside modes (this page is inside-only) are replaced by the default filter, which is null, so
            // these modes never carry over into an exit trigger.
            if (geofenceFilter != null &&
                (geofenceFilter.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence ||
                 geofenceFilter.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGroup))
            {
                geofenceFilter = defaultCondition.GeofenceFilter;
            }

            // Only an enter condition has a transition flag to carry over; any other pattern gets
            // the default, false.
            var isTransitionRequired = defaultCondition.IsTransitionRequired;
            if (pattern is CoreNotificationTriggerGeofenceEntersCondition enterCondition)
            {
                isTransitionRequired = enterCondition.IsTransitionRequired;
            }

            return new CoreNotificationTriggerGeofenceExitsCondition(isTransitionRequired, 
                                                                     geofenceFilter, 
                                                                     unitFilter, 
                                                                     timeFilter, 
                                                                     minEventDuration);
        }
    }
}
