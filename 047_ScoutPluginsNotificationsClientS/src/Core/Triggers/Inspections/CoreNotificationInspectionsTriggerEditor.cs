/*
 * Supplies the editor for the mileage-based inspections trigger, and a second instance of the same
 * class serves as the view of one trigger being edited. An instance made with the public
 * constructor is only a factory. CreateTriggerView builds a wired instance with two pages: a unit
 * filter page and a parameters page bound to a settings view model. GetTriggerCondition reads
 * those pages back into a new condition. CreateCondition turns another trigger's condition into
 * this kind, keeping only its unit filter.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.Inspections;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Inspections
{
    public sealed class CoreNotificationInspectionsTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Built only by the private constructor, so it stays null in a factory instance and Pages
        /// returns null there.
        /// </summary>
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationInspectionsTriggerSettingsViewModel _settingsPage;

        public IReadOnlyList<NotificationTriggerViewPage> Pages { get { return _pages; } }

        public CoreNotificationInspectionsTriggerEditor() { }
        private CoreNotificationInspectionsTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null condition, or one of any other type, is replaced by the default: 10000 km
            // between inspections, 500 km before the next one, and no unit filter.
            var inspectionsCondition = condition as CoreNotificationTriggerInspectionsCondition ?? CreateDefaultCondition();

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(inspectionsCondition.UnitFilter);
            var vm = new CoreNotificationInspectionsTriggerSettingsViewModel(inspectionsCondition.MileageBetweenInspectionsKm, inspectionsCondition.MileageUntilNextInspectionKm);
            // The view and GetTriggerCondition share one view model, so values edited in the view
            // are the ones read back.
            var settingsView = new CoreNotificationInspectionsTriggerSettingsView { ViewModel = vm };
            _settingsPage = vm;
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsView, vm),
            });
        }

        /// <summary>
        /// triggerId is not used, and each call returns a new, independent editor for the given
        /// condition.
        /// </summary>
        public INotificationTriggerView CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationInspectionsTriggerEditor(condition);
        }

        /// <summary>
        /// In a factory instance the settings page is null, so the default condition comes back;
        /// otherwise the page's current values are taken as they stand.
        /// </summary>
        public INotificationTriggerCondition GetTriggerCondition()
        {
            if (null == _settingsPage)
                return CreateDefaultCondition();

            return new CoreNotificationTriggerInspectionsCondition(
                _settingsPage.MileageBetweenInspectionsKm, _settingsPage.MileageUntilNextInspectionKm,
                _unitFilterPage?.GetUnitsCondition()
            );
        }

        public NotificationMessageDefaultContent GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Resources.Trigger_Inspections_DefaultContent_Header,
                Resources.Trigger_Inspections_DefaultContent_ShortText, Resources.Trigger_Inspections_DefaultContent_LongText);
        }

        private CoreNotificationTriggerInspectionsCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerInspectionsCondition(10000, 500, null);
        }

        /// <summary>
        /// Example: a motor-hours condition with unit filter U becomes an inspections condition of
        /// 10000 km, 500 km and U. A pattern that is already an inspections condition is returned
        /// as the same instance.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            //Fallback to default.
            var defaultCond = CreateDefaultCondition();
            if (null == pattern) return defaultCond;

            //Same pattern
            if (pattern is CoreNotificationTriggerInspectionsCondition)
                return pattern;

            //Copy from other pattern.
            var unit = pattern.Get<CoreNotificationTriggerUnitFilterCondition>()
                       ?? defaultCond.UnitFilter;

            return new CoreNotificationTriggerInspectionsCondition(
                defaultCond.MileageBetweenInspectionsKm,
                defaultCond.MileageUntilNextInspectionKm,
                unit);
        }
    }
}
