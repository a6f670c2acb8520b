/*
 * Edits a geofence-enter notification trigger across four pages: unit filter, the settings view
 * model, geofence filter and time filter. An instance made with the public parameterless
 * constructor acts as a factory. CreateTriggerView builds a configured instance from a stored
 * condition, falling back to a default when the condition is missing or of another type.
 * GetTriggerCondition reads the pages back into a new enter condition. CreateCondition converts a
 * condition from another trigger type, keeping the parts it can reuse.
 */
namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Geofences
{
    using System;
    using System.Collections.Generic;
    using Scout.Plugins.Notifications.Client.Messages;
    using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
    using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
    using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
    using Scout.Plugins.Notifications.Client.Studio.Properties;
    using Scout.Plugins.Notifications.Client.Triggers;
    using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
    using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences;
    using Scout.Plugins.Core.Notifications.Triggers;
    using Scout.Platform.Library.Collections;

    public class CoreNotificationGeofenceEntersTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Zero-length minimum duration. It is used in the default condition and wherever no stored
        /// or entered duration exists.
        /// </summary>
        private readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromSeconds(0);

        /// <summary>
        /// These page fields stay null on the factory instance; only the private constructor sets
        /// them.
        /// </summary>
        private readonly System.Collections.ObjectModel.ReadOnlyList<NotificationTriggerViewPage> _pages;
        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        private readonly CoreNotificationGeofenceEntersSettingsViewModel _settingsPage;

        /// <summary>
        /// Returns null on an instance made with the public constructor.
        /// </summary>
        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages
        {
            get { return _pages; }
        }

        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            // The null-conditional reads let this also run on the factory instance. There the flag
            // is false, the filters are null and the minimum duration is zero. The duration also
            // falls back to zero when the settings page holds null.
            var isTransitionRequired = _settingsPage?.IsTransitionRequired == true;
            var geofencesCondition = _geofenceFilterPage?.GetGeofencesCondition();
            var unitsCondition = _unitFilterPage?.GetUnitsCondition();
            var timeFilterCondition = _timeFilterPage?.GetTimeFilterCondition();
            var minEventDurationCondition = new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinEventDuration ?? _defaultMinEventDuration);
            return new CoreNotificationTriggerGeofenceEntersCondition(isTransitionRequired, geofencesCondition, unitsCondition, timeFilterCondition, minEventDurationCondition);
        }

        /// <summary>
        /// Creates the factory instance with no pages; CreateTriggerView produces the usable
        /// editors.
        /// </summary>
        public CoreNotificationGeofenceEntersTriggerEditor()
        {
        }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationGeofenceEntersTriggerEditor(condition);
        }

        private CoreNotificationGeofenceEntersTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null condition, or one of another type, is replaced by the default: no transition
            // required, no filters and a zero minimum duration.
            var actualCondition = (condition as CoreNotificationTriggerGeofenceEntersCondition) ?? CreateDefaultCondition();
            var actualGeofenceFilter = actualCondition.GeofenceFilter;
            // With no stored geofence filter the mode defaults to InsideGeofence and the id set is empty,
            // so the geofence page always starts from a concrete filter.
            var mode = actualGeofenceFilter == null ? CoreNotificationTriggerGeofenceFilterConditionMode.InsideGeofence : actualGeofenceFilter.Mode;
            var geofences = actualCondition.GeofenceFilter?.Ids ?? new Scout.Infrastructure.ReadOnlySet<int>();
            var geofenceFilter = new CoreNotificationTriggerGeofenceFilterCondition(mode, geofences);

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(actualCondition.UnitFilter);
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(geofenceFilter, true, true);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(actualCondition.TimeFilter);
            // A stored condition without a duration component starts the settings page at zero.
            _settingsPage = new CoreNotificationGeofenceEntersSettingsViewModel(actualCondition.IsTransitionRequired, actualCondition.MinEventDuration?.Duration ?? _defaultMinEventDuration);

            // Assigning ViewModel sets the view's DataContext, so the control is bound to the same
            // view model that GetTriggerCondition reads.
            var settingsView = new CoreNotificationGeofenceEntersSettingsView {ViewModel = _settingsPage};

            // The settings view model is wrapped together with its view under the common
            // parameters title. The other three pages supply ready-made Page objects.
            _pages = new System.Collections.ObjectModel.ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsView, _settingsPage),
                _geofenceFilterPage.Page,
                _timeFilterPage.Page
            });
        }

        /// <summary>
        /// Supplies the header, short text and long text from resources, whatever the trigger id.
        /// </summary>
        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(
                Resources.Trigger_GeofenceEnters_DefaultContent_Header,
                Resources.Trigger_GeofenceEnters_DefaultContent_ShortText,
                Resources.Trigger_GeofenceEnters_DefaultContent_LongText);
        }

        /// <summary>
        /// Builds a new default condition on each call: a false transition flag, null geofence,
        /// unit and time filters, and a zero duration.
        /// </summary>
        private CoreNotificationTriggerGeofenceEntersCondition CreateDefaultCondition()
        {
            var defaultMinEventDurationCondition = new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration);
            return new CoreNotificationTriggerGeofenceEntersCondition(false, null, null, null, defaultMinEventDurationCondition);
        }

        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            var defaultCondition = CreateDefaultCondition();
            if (pattern == null)
                return defaultCondition;

            var geofenceEntersPattern = pattern as CoreNotificationTriggerGeofenceEntersCondition;
            // A pattern already of the enter type is returned as the same instance, not copied.
            if (geofenceEntersPattern != null)
                return pattern;

            // Each component found through Get on the pattern is reused; a missing one falls back
            // to the default condition's matching component.
            var minDurationCondition = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>() ?? defaultCondition.MinEventDuration;
            var unitFilterCondition = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var geofenceFilterCondition = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            var timeFilterCondition = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

            // The transition flag carries over only from a geofence-exit pattern; any other type
            // keeps the default false.
            var isTransitionRequired = defaultCondition.IsTransitionRequired;

            var geofenceExitsPattern = pattern as CoreNotificationTriggerGeofenceExitsCondition;
            if (geofenceExitsPattern != null)
                isTransitionRequired = geofenceExitsPattern.IsTransitionRequired;

            // OutsideGeofence and None geofence modes are not carried over into an enter condition; they
            // revert to the default (null) filter.
            if (geofenceFilterCondition != null && (geofenceFilterCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.OutsideGeofence || geofenceFilterCondition.Mode == CoreNotificationTriggerGeofenceFilterConditionMode.None))
                geofenceFilterCondition = defaultCondition.GeofenceFilter;

            return new CoreNotificationTriggerGeofenceEntersCondition(isTransitionRequired, geofenceFilterCondition, unitFilterCondition, timeFilterCondition, minDurationCondition);
        }
    }
}
