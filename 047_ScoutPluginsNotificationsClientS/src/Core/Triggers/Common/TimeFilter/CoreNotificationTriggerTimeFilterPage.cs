/*
 * Wraps the time filter step of the trigger editor. The constructor builds a view model from the
 * starting condition, binds a new view to it and packages both, with the localized title, into a
 * NotificationTriggerViewPage exposed as Page. GetTimeFilterCondition reads the edited condition
 * back from that same view model instance, so it reflects whatever the user changed on the page.
 */
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.TimeFilter
{
    public class CoreNotificationTriggerTimeFilterPage
    {
        private readonly NotificationTriggerViewPage _page;
        private readonly CoreNotificationTriggerTimeFilterViewModel _viewModel;
        public NotificationTriggerViewPage Page => _page;

        public CoreNotificationTriggerTimeFilterPage(CoreNotificationTriggerTimeFilterCondition initialCondition)
        {
            var vm = new CoreNotificationTriggerTimeFilterViewModel(initialCondition);
            var view = new CoreNotificationTriggerTimeFilterView
            {
                ViewModel = vm
            };
            _viewModel = vm;
            _page = new NotificationTriggerViewPage(
                Resources.CommonTrigger_TimeFilter_Title, view, vm);
        }
        public CoreNotificationTriggerTimeFilterCondition GetTimeFilterCondition()
        {
            return _viewModel.GetTimeFilterCondition();
        }
    }
}
