/*
 * Keeps PwdBox and the view model held in DataContext in step: assigning Model copies
 * Model.Password into the box, and PasswordChanged copies the box back.
 */
using System.Windows.Controls;
using TerminalTabs;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ExtendedAddManyTerminals
{
	/// <summary>
	/// Логика взаимодействия для ExtendedAddManyTerminalsTabView.xaml
	/// </summary>
	public partial class ExtendedAddManyTerminalsTabView:UserControl
	{
		public ExtendedAddManyTerminalsTabView()
		{
			InitializeComponent();
		}

		internal ExtendedAddManyTerminalsViewModel Model
		{
			get => DataContext as ExtendedAddManyTerminalsViewModel;
			set
			{
				DataContext = value;
				if (Model != null)
				{
					// Setting the box raises PasswordChanged, which writes the same value back to
					// Model.
					this.PwdBox.Password = Model.Password;
				}
			}
		}

		private void PwdBox_PasswordChanged(object sender,System.Windows.RoutedEventArgs e)
		{
			if (this.Model != null)
			{
				this.Model.Password = this.PwdBox.Password;
			}
		}
	}
}
