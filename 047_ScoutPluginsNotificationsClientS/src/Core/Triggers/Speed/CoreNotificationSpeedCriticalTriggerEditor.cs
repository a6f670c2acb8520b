using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Scout.Infrastructure;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Speed;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Core.Notifications.Triggers;
using System.Collections.ObjectModel;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Speed
{
    /// <summary>
    /// Defines an editor for <see cref="CoreNotificationTriggerSpeedCriticalCondition"/>-instances.
    /// </summary>
    public class CoreNotificationSpeedCriticalTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        #region Private Fields

        /// <summary>
        /// Used wherever the settings page or the incoming condition supplies no minimum duration,
        /// so a new trigger starts at 10 seconds.
        /// </summary>
        private readonly TimeSpan _defaultMinEventDuration = TimeSpan.FromSeconds(10);
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        private readonly CoreNotificationSpeedDefiancesSettingsViewModel _settingsPage;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the pages of the current view.
        /// </summary>
        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        #endregion

        #region Methods

        /// <summary>
        /// Returns the condition that was created using the current view.
        /// </summary>
        /// <remarks>
        /// Any changes made to the current view must be reflected in the condition returned by this method.
        /// </remarks>
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            // The null-conditional reads keep this working if the settings page was never created,
            // which is the case for an editor built with the public parameterless constructor.
            var safeDrivingProfileId = _settingsPage?.GetSafeDrivingProfileId();
            // The set is built even when the settings page yields no speed profiles, so the
            // safe-driving condition always receives a set instance.
            var speedProfileIds = new ReadOnlySet<int>(_settingsPage?.GetSpeedProfiles());
            var minEventDuration = _settingsPage?.MinEventDuration;
            // The argument order is minimum duration, safe-driving filter, unit filter, time
            // filter, the same order CreateCondition uses.
            var minEventDurationCondition = new CoreNotificationTriggerSpeedCriticalCondition(
                new CoreNotificationTriggerMinEventDurationCondition(minEventDuration.HasValue ? minEventDuration.Value : _defaultMinEventDuration),
                new CoreNotificationTriggerSafeDrivingCondition(safeDrivingProfileId, speedProfileIds),
                _unitFilterPage?.GetUnitsCondition(),
                _timeFilterPage?.GetTimeFilterCondition()
            );
            // A new condition is built on every call, so it always reflects the current state of
            // all three pages.
            return minEventDurationCondition;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationSpeedCriticalTriggerEditor"/>-class.
        /// </summary>
        public CoreNotificationSpeedCriticalTriggerEditor()
        {
        }

        /// <summary>
        /// Creates a view for editing specified appliance settings.
        /// </summary>
        /// <param name="triggerId">The identifier of the trigger to edit.</param>
        /// <param name="condition">The condition.</param>
        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition) => new CoreNotificationSpeedCriticalTriggerEditor(condition);

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationSpeedCriticalTriggerEditor"/>-class.
        /// </summary>
        /// <param name="condition">The condition.</param>
        private CoreNotificationSpeedCriticalTriggerEditor(INotificationTriggerCondition condition)
        {
            // Any condition of another type, and also null, is replaced by the default condition
            // with only a minimum duration set.
            var settings = condition as CoreNotificationTriggerSpeedCriticalCondition ?? CreateDefaultCondition();

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(settings.UnitFilter);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(settings.TimeFilter);
            // The speed profile ids fall back to an empty set here, so the settings view model
            // never receives null ids from this editor.
            _settingsPage = new CoreNotificationSpeedDefiancesSettingsViewModel(settings.MinEventDuration?.Duration ?? _defaultMinEventDuration, settings.SafeDrivingFilter?.SafeDrivingProfileId, settings.SafeDrivingFilter?.SpeedProfileIds ?? new ReadOnlySet<int>());

            var settingsView = new CoreNotificationSpeedDefiancesSettingsView { ViewModel = _settingsPage };

            // The page order sets the order shown to the user: vehicles first, then the speeding
            // parameters, then the time windows.
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[] {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsView, _settingsPage),
                _timeFilterPage.Page
               });
        }

        /// <summary>
        /// Gets the default message content for notifications for which only the specified trigger conditions have been met.
        /// </summary>
        /// <param name="triggerId">The id of the trigger definition that defines that conditions.</param>
        NotificationMessageDefaultContent INotificationTriggerEditor.GetDefaultMessageContent(Guid triggerId) => new NotificationMessageDefaultContent(
            Resources.Trigger_SpeedCritical_DefaultContent_Header,
            Resources.Trigger_SpeedCritical_DefaultContent_ShortText,
            Resources.Trigger_SpeedCritical_DefaultContent_LongText
        );

        /// <summary>
        /// Creates a new instance of the <see cref="CoreNotificationTriggerSpeedCriticalCondition"/>-class with defaults values set.
        /// </summary>
        private CoreNotificationTriggerSpeedCriticalCondition CreateDefaultCondition()
        {
            // Only the minimum duration is set, and the safe-driving, unit and time filters stay
            // null, meaning no filtering.
            return new CoreNotificationTriggerSpeedCriticalCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_defaultMinEventDuration),
                null,
                null,
                null
            );
        }

        /// <summary>
        /// Creates an instance of the classes on which the trigger is based and applies the specified other condition to it.
        /// </summary>
        /// <param name="otherCondition">The condition that should be applied to trigger defined by this factory or <see langword="null"/> if the trigger instance is used.</param>
        /// <returns>An instance of a type derived from <see cref="INotificationTriggerCondition"/>.</returns>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition otherCondition)
        {
            // The default is built first so its parts can fill in for anything the other condition
            // lacks.
            var defaultCondition = CreateDefaultCondition();
            // A null argument yields the plain default condition.
            if (otherCondition == null) return defaultCondition;

            //If possible, try an casting first
            if (otherCondition is CoreNotificationTriggerSpeedCriticalCondition) return otherCondition;

            //Initialize the filter conditions from the 'others trigger'
            var minEventDurationCondition = otherCondition.Get<CoreNotificationTriggerMinEventDurationCondition>()
                ?? defaultCondition.MinEventDuration;
            // Each filter is taken from the other condition if it has one and otherwise from the
            // default, so the filters a user set on another trigger type carry over.
            var unitFilter = otherCondition.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var timeFilter = otherCondition.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
            var safeDrivingFilter = otherCondition.Get<CoreNotificationTriggerSafeDrivingCondition>() ?? defaultCondition.SafeDrivingFilter;

            // The result always has this editor's condition type, whatever type the other
            // condition had.
            return new CoreNotificationTriggerSpeedCriticalCondition(
                minEventDurationCondition, safeDrivingFilter, unitFilter, timeFilter
            );
        }
        #endregion
    }
}
