/*
 * Wraps the unit filter step of the trigger editor. The constructor creates the view model with at
 * least one selection required, binds a new view to it and hands both, with the localized title,
 * to a NotificationTriggerViewPage exposed as Page. GetUnitsCondition reads the current selection
 * back from that same view model instance.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.UnitFilter
{
    public class CoreNotificationTriggerUnitFilterPage
    {
        public NotificationTriggerViewPage Page { get; }
        private readonly CoreNotificationTriggerUnitFilterViewModel _viewModel;

        public CoreNotificationTriggerUnitFilterPage(CoreNotificationTriggerUnitFilterCondition initialCondition)
        {
            var vm = new CoreNotificationTriggerUnitFilterViewModel(initialCondition, true);
            var view = new CoreNotificationTriggerUnitFilterView
            {
                ViewModel = vm
            };
            _viewModel = vm;
            Page = new NotificationTriggerViewPage(
                Resources.CommonTrigger_UnitFilter_Title, view, vm);
        }
        public CoreNotificationTriggerUnitFilterCondition GetUnitsCondition()
        {
            return _viewModel.GetUnitsCondition();
        }
    }
}
