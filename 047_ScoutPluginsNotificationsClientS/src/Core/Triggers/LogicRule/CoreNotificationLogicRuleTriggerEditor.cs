/*
 * Builds the editor for logic-rule notification triggers. An instance made by the public
 * constructor has no pages. Its CreateTriggerView makes a separate instance per trigger, which
 * shows four pages: unit filter, parameters, geofence filter and time filter. Each page is seeded
 * from the matching part of the incoming condition, or from a default with a zero minimum duration
 * and no filters when the condition is of another type. GetTriggerCondition reads the pages back
 * into a new logic-rule condition, and CreateCondition turns any pattern into one by copying the
 * sub-conditions it can find.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.LogicRule
{
    public class CoreNotificationLogicRuleTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Zero-second fallback duration, used by the default condition and whenever the settings
        /// page gives no value.
        /// </summary>
        private readonly TimeSpan _defaultMinDuration = TimeSpan.FromSeconds(0);
        /// <summary>
        /// Never assigned, so it stays false. It is the activation flag used when a condition has
        /// no activation filter or there is no settings page.
        /// </summary>
        private readonly bool _defaultActivationCondition;
        private readonly SensorType? _defaultFilterSensor;

        /// <summary>
        /// Only the private constructor fills this and the page fields, so they stay null on an
        /// instance made by the public constructor.
        /// </summary>
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        private readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        private readonly CoreNotificationLogicRuleTriggerSettingsViewModel _settingsPage;

        IReadOnlyList<NotificationTriggerViewPage> INotificationTriggerView.Pages => _pages;

        public CoreNotificationLogicRuleTriggerEditor()
        {
        }

        /// <summary>
        /// Rebuilds the condition from the pages' current values. The null-conditional reads let
        /// this run on an instance without pages, which gives a zero duration, null filters and a
        /// false activation flag. A duration cleared on the settings page also falls back to zero
        /// seconds.
        /// </summary>
        INotificationTriggerCondition INotificationTriggerView.GetTriggerCondition()
        {
            return new CoreNotificationTriggerLogicRuleCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_settingsPage?.MinDuration ?? _defaultMinDuration),
                _unitFilterPage?.GetUnitsCondition(),
                _geofenceFilterPage?.GetGeofencesCondition(),
                _timeFilterPage?.GetTimeFilterCondition(),
                _settingsPage?.GetNameFilter(),
                new CoreNotificationTriggerActivationFilterCondition(_settingsPage?.GetActivationFilter() ?? _defaultActivationCondition)
            );
        }

        INotificationTriggerView INotificationTriggerEditor.CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            // Each call returns a fresh editor that owns its own pages.
            return new CoreNotificationLogicRuleTriggerEditor(condition);
        }

        /// <summary>
        /// Seeds every page from the resolved condition. A null duration or activation filter in it
        /// is replaced by the class defaults, so a default condition opens with zero seconds and
        /// activation off.
        /// </summary>
        private CoreNotificationLogicRuleTriggerEditor(INotificationTriggerCondition condition)
        {
            // use condition if provided; otherwise use default condition
            var logicRuleCondition = condition as CoreNotificationTriggerLogicRuleCondition ?? CreateDefaultCondition();

            // create filtering pages
            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(logicRuleCondition.UnitFilter);
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(logicRuleCondition.GeofenceFilter, false, true);
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(logicRuleCondition.TimeFilter);

            // create settings page
            CoreNotificationLogicRuleTriggerSettingsViewModel parametersViewModel = new CoreNotificationLogicRuleTriggerSettingsViewModel(
                logicRuleCondition.MinEventDuration?.Duration ?? _defaultMinDuration,
                logicRuleCondition.NameFilter,
                logicRuleCondition.ActivationFilter?.IsTriggeringOnlyInsideGeofence ?? _defaultActivationCondition);

            // The view model becomes the view's DataContext and is also kept as _settingsPage, so
            // GetTriggerCondition reads what the user edits.
            var parametersView = new CoreNotificationLogicRuleTriggerSettingsView
            {
                ViewModel = parametersViewModel
            };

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
                Resources.Trigger_LogicRule_DefaultContent_Header,
                Resources.Trigger_LogicRule_DefaultContent_ShortText,
                Resources.Trigger_LogicRule_DefaultContent_LongText);
        }

        /// <summary>
        /// Zero-second duration with no unit, geofence, time, name or activation filter. The
        /// settings page shows the null name filter as AnyRule.
        /// </summary>
        private CoreNotificationTriggerLogicRuleCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerLogicRuleCondition(
                new CoreNotificationTriggerMinEventDurationCondition(_defaultMinDuration),
                null, // unit filter - no units filter by default
                null, // geofence filter - no geofences filter by default...
                null, // time filter - no time filter by default
                null,
                null
            );
        }

        /// <summary>
        /// A null pattern gives the default. A logic-rule pattern comes back as the same instance,
        /// not a copy.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            // create default condition
            CoreNotificationTriggerLogicRuleCondition defaultCondition = CreateDefaultCondition();

            // if pattern is null, return default condition
            if (pattern == null)
            {
                return defaultCondition;
            }

            // if pattern is CoreNotificationTriggerLogicRuleCondition, return pattern condition
            CoreNotificationTriggerLogicRuleCondition patternLogicRuleCondition = pattern as CoreNotificationTriggerLogicRuleCondition;
            if (patternLogicRuleCondition != null)
            {
                return patternLogicRuleCondition;
            }

            // if pattern is NOT CoreNotificationTriggerLogicRuleCondition, extract conditions manually...
            // but it can be other condition derrived from INotificationTriggerCondition or null!

            // read pattern conditions of interest and use default ones if there are no such conditions in pattern
            CoreNotificationTriggerMinEventDurationCondition minEventDuration = pattern.Get<CoreNotificationTriggerMinEventDurationCondition>();
            // Each sub-condition is looked up by type in the pattern and replaced by the default's
            // when absent.
            if (minEventDuration == null)
            {
                minEventDuration = defaultCondition.MinEventDuration;
            }

            CoreNotificationTriggerUnitFilterCondition unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            CoreNotificationTriggerGeofenceFilterCondition geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            CoreNotificationTriggerTimeFilterCondition timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;
            // The name filter is never read from the pattern; the result always carries the
            // default's null, so the settings page opens it with AnyRule set. Example: a pattern
            // with a 10-minute duration and a unit filter only yields those two, plus null
            // geofence, time and activation filters.
            CoreNotificationTriggerActivationFilterCondition activationFilter = pattern.Get<CoreNotificationTriggerActivationFilterCondition>() ?? defaultCondition.ActivationFilter;

            // create condition
            CoreNotificationTriggerLogicRuleCondition patternWrapperCondition = new CoreNotificationTriggerLogicRuleCondition(
                minEventDuration,
                unitFilter,
                geofenceFilter,
                timeFilter,
                defaultCondition.NameFilter,
                activationFilter
            );

            // return condition
            return patternWrapperCondition;
        }
    }
}
