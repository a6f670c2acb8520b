/*
 * Packages the trigger's commands settings as a titled NotificationTriggerViewPage. A view model
 * built from the initial condition is bound to its view, and the same view model instance later
 * produces the edited condition through GetCommandsCondition.
 */
#region

using System.Windows;
using Scout.Plugins.Core.Notifications.Core.Triggers.Common;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.Commands
{
	public class CoreNotificationTriggerCommandsPage
	{
        #region Fields

        private readonly NotificationTriggerViewPage _page;
        private readonly CoreNotificationTriggerCommandsViewModel _viewModel;

        #endregion

        #region Properties

        public NotificationTriggerViewPage Page
        {
			get { return _page; }
		}

        #endregion

        #region Constructors

        public CoreNotificationTriggerCommandsPage(CoreNotificationTriggerCommandsCondition initialCondition)
        {
	        var viewModel = new CoreNotificationTriggerCommandsViewModel(initialCondition);

	        _viewModel = viewModel;

			var view = new CoreNotificationTriggerCommandsView
			{
				ViewModel = viewModel
			};

			// The title is taken from the assembly's localized resources.
			_page = new NotificationTriggerViewPage(Resources.CommonTrigger_Commands_Title, view, viewModel);
        }

        #endregion

		#region Methods

        public CoreNotificationTriggerCommandsCondition GetCommandsCondition()
        {
			// Reads the current state of the view model shared with the view, so the result
			// reflects the user's edits.
			return _viewModel.GetCommandsCondition();
        }

		#endregion
	}
}
