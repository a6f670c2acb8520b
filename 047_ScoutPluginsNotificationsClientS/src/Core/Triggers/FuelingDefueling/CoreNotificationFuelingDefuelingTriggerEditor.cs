/*
 * Builds the fueling/defueling trigger editor. An instance made by the public constructor acts as
 * a factory: its CreateTriggerView makes a separate editor for one condition, and that editor
 * wires four pages (unit filter, parameters, geofence filter, time filter). GetTriggerCondition
 * reads those pages back into a new CoreNotificationTriggerFuelingDefuelingCondition.
 * CreateCondition converts a condition of another trigger type by keeping its unit, geofence and
 * time filters and taking the fueling settings from the defaults. The settings view model holds
 * the volume thresholds and the ignore period, and each filter page supplies one sub-condition.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.GeofenceFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.FuelingDefueling
{
    public class CoreNotificationFuelingDefuelingTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Holds the pages in the order shown to the user. Only the private constructor sets it, so
        /// it stays null on the factory instance.
        /// </summary>
        readonly ReadOnlyList<NotificationTriggerViewPage> _pages;

        readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        readonly CoreNotificationTriggerGeofenceFilterPage _geofenceFilterPage;
        readonly CoreNotificationTriggerTimeFilterPage _timeFilterPage;
        readonly CoreNotificationFuelingDefuelingTriggerSettingsViewModel _settingsPage;

        public IReadOnlyList<NotificationTriggerViewPage> Pages => _pages;

        public INotificationTriggerCondition GetTriggerCondition()
        {
            // _settingsPage is null only on an instance made by the public constructor, which
            // creates no pages. Such an instance returns the default condition instead of
            // dereferencing null.
            if (_settingsPage == null)
                return CreateDefaultCondition();

            // The volumes come from MinFuelingVolume and MinDefuelingVolume, which hold the last
            // in-range value parsed from the text boxes, not the raw text. The filter pages are
            // read with ?. although the private constructor sets them together with _settingsPage.
            return new CoreNotificationTriggerFuelingDefuelingCondition(_settingsPage.CheckFueling,
                                                                        _settingsPage.MinFuelingVolume,
                                                                        _settingsPage.CheckDefueling,
                                                                        _settingsPage.MinDefuelingVolume,
                                                                        _unitFilterPage?.GetUnitsCondition(),
                                                                        _geofenceFilterPage?.GetGeofencesCondition(),
                                                                        _timeFilterPage?.GetTimeFilterCondition(),
                                                                        _settingsPage.RepeatedFuelingDefuelingEventIgnorePeriod);
        }

        public INotificationTriggerView CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            // triggerId is not used. Every view is a new editor built around the given condition,
            // so edits in one view don't touch another.
            return new CoreNotificationFuelingDefuelingTriggerEditor(condition);
        }

        public CoreNotificationFuelingDefuelingTriggerEditor()
        {
            // needs for export/import by MEF
        }

        CoreNotificationFuelingDefuelingTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null condition, or one of another type, falls back to the defaults, so every page
            // below gets a usable starting value.
            var triggerCondition = condition as CoreNotificationTriggerFuelingDefuelingCondition ?? CreateDefaultCondition();

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(triggerCondition.UnitFilter);
            _geofenceFilterPage = new CoreNotificationTriggerGeofenceFilterPage(triggerCondition.GeofenceFilter,
                                                                                false, // не добавлять проверку нахождения в геозоне
                                                                                true); // добавить проверку нахождения вне выбранных геозон
            _timeFilterPage = new CoreNotificationTriggerTimeFilterPage(triggerCondition.TimeFilter);

            // The view model formats the stored percentages into its text boxes and validates them
            // straight away.
            _settingsPage = new CoreNotificationFuelingDefuelingTriggerSettingsViewModel(triggerCondition.CheckFueling,
                                                                                         triggerCondition.MinFuelingVolumePercents,
                                                                                         triggerCondition.CheckDefueling,
                                                                                         triggerCondition.MinDefuelingVolumePercents,
                                                                                         triggerCondition.RepeatedFuelingDefuelingEventIgnorePeriod);

            var settingsPage = new CoreNotificationFuelingDefuelingTriggerSettingsView
            {
                ViewModel = _settingsPage
            };

            // The order of this array is the order of the editor's pages: units, parameters,
            // geofences, time.
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsPage, _settingsPage),

                _geofenceFilterPage.Page,
                _timeFilterPage.Page
            });
        }

        public NotificationMessageDefaultContent GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Resources.Trigger_FuelingDefueling_DefaultContent_Header,
                                                         Resources.Trigger_FuelingDefueling_DefaultContent_ShortText,
                                                         Resources.Trigger_FuelingDefueling_DefaultContent_LongText);
        }

        /// <summary>
        /// Both event types are enabled at 3 % of tank volume, repeats are ignored for 5 minutes,
        /// and there is no unit, geofence or time filter (all null).
        /// </summary>
        CoreNotificationTriggerFuelingDefuelingCondition CreateDefaultCondition()
        {
            const double defaultVolumePercents = 3.0;
            var defaultIgnorePeriod = TimeSpan.FromMinutes(5);

            return new CoreNotificationTriggerFuelingDefuelingCondition(true, 
                                                                        defaultVolumePercents,
                                                                        true,
                                                                        defaultVolumePercents,
                                                                        null,
                                                                        null,
                                                                        null,
                                                                        defaultIgnorePeriod);
        }

        /// <summary>
        /// A pattern of the same type is returned as the same instance. Other patterns are rebuilt:
        /// a pattern carrying only a unit filter becomes fueling and defueling at 3 % and 5
        /// minutes, with that unit filter and null geofence and time filters.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        { 
            var defaultCondition = CreateDefaultCondition();
            if (pattern == null)
            {
                return defaultCondition;
            }

            if (pattern is CoreNotificationTriggerFuelingDefuelingCondition)
            {
                return pattern;
            }

            // When Get<T> returns null, the default's filter is taken instead;
            // CreateDefaultCondition sets all three filters to null.
            var unitFilter = pattern.Get<CoreNotificationTriggerUnitFilterCondition>() ?? defaultCondition.UnitFilter;
            var geofenceFilter = pattern.Get<CoreNotificationTriggerGeofenceFilterCondition>() ?? defaultCondition.GeofenceFilter;
            var timeFilter = pattern.Get<CoreNotificationTriggerTimeFilterCondition>() ?? defaultCondition.TimeFilter;

            return new CoreNotificationTriggerFuelingDefuelingCondition(defaultCondition.CheckFueling,
                                                                        defaultCondition.MinFuelingVolumePercents,
                                                                        defaultCondition.CheckDefueling,
                                                                        defaultCondition.MinDefuelingVolumePercents,
                                                                        unitFilter,
                                                                        geofenceFilter,
                                                                        timeFilter,
                                                                        defaultCondition.RepeatedFuelingDefuelingEventIgnorePeriod);
        }
    }
}
