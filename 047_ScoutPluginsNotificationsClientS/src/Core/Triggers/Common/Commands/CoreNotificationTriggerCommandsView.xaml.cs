/*
 * Code-behind for the commands trigger page. It loads its XAML by component URI and exposes the
 * DataContext as a typed ViewModel property.
 */
#region

using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.Commands
{
	/// <summary>
	/// Interaction logic for CoreNotificationTriggerCommandsView.xaml
	/// </summary>
	public partial class CoreNotificationTriggerCommandsView
	{
		public CoreNotificationTriggerCommandsView()
		{
            UserControlExtension.LoadViewFromUri(this, "/Scout.Plugins.Notifications.Client.Studio;component/core/triggers/common/Commands/CoreNotificationTriggerCommandsView.xaml");
		}

        public CoreNotificationTriggerCommandsViewModel ViewModel
        {
            // Returns null when the DataContext is not this view model type.
            get { return DataContext as CoreNotificationTriggerCommandsViewModel; }
            set { DataContext = value; }
        }
	}
}
