/*
 * Supplies the editor for the motor-hours inspections trigger, and a second instance serves as the
 * view of one trigger being edited. The public constructor yields a factory whose fields stay
 * null. CreateTriggerView builds a wired instance holding a unit filter page and a parameters page
 * over a motor-hours settings view model. GetTriggerCondition reads those pages into a new
 * condition, and CreateCondition converts another trigger's condition into this kind, keeping only
 * its unit filter.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.InspectionsMh
{
    public sealed class CoreNotificationInspectionsMhTriggerEditor : INotificationTriggerEditor, INotificationTriggerView
    {
        /// <summary>
        /// Null in a factory instance, so Pages returns null there.
        /// </summary>
        private readonly ReadOnlyList<NotificationTriggerViewPage> _pages;
        private readonly CoreNotificationTriggerUnitFilterPage _unitFilterPage;
        private readonly CoreNotificationInspectionsMhTriggerSettingsViewModel _settingsPage;

        public IReadOnlyList<NotificationTriggerViewPage> Pages { get { return _pages; } }

        public CoreNotificationInspectionsMhTriggerEditor() { }
        private CoreNotificationInspectionsMhTriggerEditor(INotificationTriggerCondition condition)
        {
            // A null or differently typed condition is replaced by the default: 200 motor hours
            // between inspections, 50 before the next one, and no unit filter.
            var inspectionsMhCondition = condition as CoreNotificationTriggerInspectionsMhCondition ?? CreateDefaultCondition();

            _unitFilterPage = new CoreNotificationTriggerUnitFilterPage(inspectionsMhCondition.UnitFilter);
            var vm = new CoreNotificationInspectionsMhTriggerSettingsViewModel(inspectionsMhCondition.MotorhoursBetweenInspections, inspectionsMhCondition.MotorhoursUntilNextInspection);
            // The view and GetTriggerCondition share one view model, so values edited in the view
            // are the ones read back.
            var settingsView = new CoreNotificationInspectionsMhTriggerSettingsView { ViewModel = vm };
            _settingsPage = vm;
            _pages = new ReadOnlyList<NotificationTriggerViewPage>(new[]
            {
                _unitFilterPage.Page,
                new NotificationTriggerViewPage(Resources.CommonTrigger_Parameters_Title, settingsView, vm),
            });
        }

        /// <summary>
        /// triggerId is ignored, and every call makes a fresh editor for the given condition.
        /// </summary>
        public INotificationTriggerView CreateTriggerView(Guid triggerId, INotificationTriggerCondition condition)
        {
            return new CoreNotificationInspectionsMhTriggerEditor(condition);
        }

        public INotificationTriggerCondition GetTriggerCondition()
        {
            // Null only in a factory instance; the values of a wired page are taken as they stand.
            if (null == _settingsPage)
                return CreateDefaultCondition();

            return new CoreNotificationTriggerInspectionsMhCondition(
                _settingsPage.MotorhoursBetweenInspections, _settingsPage.MotorhoursUntilNextInspection,
                _unitFilterPage?.GetUnitsCondition()
            );
        }

        public NotificationMessageDefaultContent GetDefaultMessageContent(Guid triggerId)
        {
            return new NotificationMessageDefaultContent(Resources.Trigger_InspectionsMh_DefaultContent_Header,
                Resources.Trigger_InspectionsMh_DefaultContent_ShortText, Resources.Trigger_InspectionsMh_DefaultContent_LongText);
        }

        private CoreNotificationTriggerInspectionsMhCondition CreateDefaultCondition()
        {
            return new CoreNotificationTriggerInspectionsMhCondition(200, 50, null);
        }

        /// <summary>
        /// Example: a mileage inspections condition with unit filter U becomes a motor-hours
        /// condition of 200, 50 and U. A motor-hours pattern is returned as the same instance.
        /// </summary>
        public INotificationTriggerCondition CreateCondition(INotificationTriggerCondition pattern)
        {
            //Fallback to default.
            var defaultCond = CreateDefaultCondition();
            if (null == pattern) return defaultCond;

            //Same pattern
            if (pattern is CoreNotificationTriggerInspectionsMhCondition)
                return pattern;

            //Copy from other pattern.
            var unit = pattern.Get<CoreNotificationTriggerUnitFilterCondition>()
                       ?? defaultCond.UnitFilter;

            return new CoreNotificationTriggerInspectionsMhCondition(
                defaultCond.MotorhoursBetweenInspections,
                defaultCond.MotorhoursUntilNextInspection,
                unit);
        }
    }
}
