/*
 * Builds the editing UI for a distance-passed notification trigger and turns that UI back into a
 * condition. The public parameterless instance acts as a factory. Its CreateTriggerView makes a
 * second instance through the private constructor, which spreads a condition over a unit filter
 * page, a settings view model and a time filter page. GetTriggerCondition later reads those pages
 * back into a new condition. CreateCondition works without any view: it adapts a condition of
 * another type by copying the shared sub-conditions and filling the distance-specific values from
 * the defaults of 0.3 km, 10 minutes and false.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.DistancePassed
{
    public class CoreNotificationDistancePassedTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        #region INotificationTriggerView implementation

        readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        readonly CoreNotificationDistancePassedTriggerSettingsViewModel _settingsPage;

        /// <summary>
        /// Reads the current page state into a fresh condition. The minimum event duration is
        /// always the zero default and the geofence filter is always null, whatever the edited
        /// condition held. The null-conditional reads matter on the factory instance, whose pages
        /// are never built: there the result has null filters and the 0.3 km, 10 minute and false
        /// defaults.
        /// </summary>
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            var result = new CoreNotificationTriggerDistancePassedCondition(_defaultMinEventDuration,
                                                                             _unitFilterPage?.GetUnitsCondition(),
                                                                             null,
                                                                             _timeFilterPage?.GetTimeFilterCondition(),
                                                                             _settingsPage?.DistanceKm ?? _defaultDistanceKm,
                                                                             _settingsPage?.MinParkingTime ?? _defaultMinParkingTime,
                                                                             _settingsPage?.UseMinParkingTimeFromFilterSettings ?? false
                                                                             );
            return result;
        }

        /// <summary>
        /// These initializers run before any constructor body, so the private constructor can
        /// already use them in its fallback condition.
        /// </summary>
        readonly CoreNotificationTriggerMinEventDurationCondition _defaultMinEventDuration = new CoreNotificationTriggerMinEventDurationCondition(TimeSpan.Zero);
        readonly double _defaultDistanceKm = 0.3;
        readonly TimeSpan _defaultMinParkingTime = TimeSpan.FromMinutes(10);

        #endregion INotificationTriggerView implementation


        #region INotificationTriggerEditor implementation

        /// <summary>
        /// On the factory instance the page fields and _pages stay null.
        /// </summary>
        public CoreNotificationDistancePassedTriggerEditor() { }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationDistancePassedTriggerEditor(condition);
        }

        private CoreNotificationDistancePassedTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null or differently typed condition falls back to a default one, so every page
            // below is built from a non-null condition.
            var typedCondition = condition as CoreNotificationTriggerDistancePassedCondition ??
                                 new CoreNotificationTriggerDistancePassedCondition(_defaultMinEventDuration, null, null, null, _defaultDistanceKm, _defaultMinParkingTime, false);

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(typedCondition.UnitFilter);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(typedCondition.TimeFilter);
            var viewModel = new CoreNotificationDistancePassedTriggerSettingsViewModel(typedCondition.DistanceKm, typedCondition.UseMinParkingTimeFromFilterSettings, typedCondition.MinParkingTime);
            // The view gets the same view model instance that is kept in _settingsPage, so edits
            // made through the view are what GetTriggerCondition reads.
            var view = new CoreNotificationDistancePassedTriggerSettingsView { ViewModel = viewModel };
            
            _settingsPage = viewModel;

            // Pages are exposed through Pages in this order: unit filter, parameters, time filter.
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Properties.Resources.CommonTrigger_Parameters_Title, view, viewModel),
                _timeFilterPage.Page
            });
        }

        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Properties.Resources.Trigger_DistancePassed_DefaultContent_Header, Properties.Resources.Trigger_DistancePassed_DefaultContent_ShortText, Properties.Resources.Trigger_DistancePassed_DefaultContent_LongText);
        }

        /// <summary>
        /// Builds the same default as the constructor fallback, as a new instance on each call.
        /// </summary>
        CoreNotificationTriggerDistancePassedCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerDistancePassedCondition(_defaultMinEventDuration, null, null, null, _defaultDistanceKm, _defaultMinParkingTime, false);
        }

        /// <summary>
        /// Adapts an arbitrary condition to this trigger type. Null gives the default, and a
        /// condition already of this type is returned as the same instance, unchanged. Otherwise
        /// each shared sub-condition that pattern.Get finds is kept, and any missing one comes from
        /// the default. For example, a pattern carrying only a unit filter U yields U, the
        /// default's duration, geofence and time filter, 0.3 km, 10 minutes and false.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            var defaultCondition = CreateDefaultCondition();
            if (pattern == null)
            {
                return defaultCondition;
            }

            if (pattern is CoreNotificationTriggerDistancePassedCondition typedCondition)
            {
                return typedCondition;
            }

            var minEventDurationCondition = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
            var unitFilterCondition = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var geofenceFilterCondition = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            var timeFilterCondition = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
            var condition = new CoreNotificationTriggerDistancePassedCondition(minEventDurationCondition,
                                                                               unitFilterCondition,
                                                                               geofenceFilterCondition,
                                                                               timeFilterCondition,
                                                                               defaultCondition.DistanceKm, 
                                                                               defaultCondition.MinParkingTime, 
                                                                               defaultCondition.UseMinParkingTimeFromFilterSettings);
            return condition;
        }
        #endregion INotificationTriggerEditor implementation
    }
}
