/*
 * Defines the data behind the notification editor's addressee pane: an account entry whose display
 * label is computed once at construction, and a set of chosen group, employee, account and virtual
 * addressee ids. The WPF control keeps its view model in DataContext rather than a separate field,
 * so bindings and code read the same object.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client.Controls.CheckableTree;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
	public class NotificationAccountViewModel
	{
		public readonly int AccountId;
		public readonly AccountType AccountType;
		public readonly string Name;
		public readonly string Login;
		public readonly string DisplayText;

		public NotificationAccountViewModel(int accountId, AccountType accountType, string name, string login)
		{
			AccountId = accountId;
			AccountType = accountType;
			Name = name;
			Login = login;
			// An empty name falls back to the login, or to an empty string if login is null.
			// Otherwise a non-empty login is appended in parentheses. For example, name "Ann" with
			// login "ann1" gives "Ann (ann1)", and name "Ann" with no login gives "Ann".
			DisplayText = string.IsNullOrEmpty(name) ? login ?? string.Empty : !string.IsNullOrEmpty(login) ? $"{name} ({login})" : name;
		}
	}

	public class NotificationEditorAddresseeSet
	{
		public IReadOnlyList<int> AddresseeGroupIds { get; }
		public IReadOnlyList<int> EmployeeIds { get; }
		public IReadOnlyList<int> AccountIds { get; }
		public IReadOnlySet<System.Guid> VirtualAddresseeIds { get; }

		public NotificationEditorAddresseeSet(
			IReadOnlyList<int> addresseeGroupIds,
			IReadOnlyList<int> employeeIds,
			IReadOnlyList<int> accountIds,
			IReadOnlySet<System.Guid> virtualAddressseeIds)
		{
			// The collections are stored as passed, without copying or null checks.
			AddresseeGroupIds = addresseeGroupIds;
			EmployeeIds = employeeIds;
			AccountIds = accountIds;
			VirtualAddresseeIds = virtualAddressseeIds;
		}
	}

	/// <summary>
	/// Interaction logic for NotificationEditorMessageAddresseesView.xaml
	/// </summary>
	public partial class NotificationEditorMessageAddresseesView : UserControl
	{
		public NotificationEditorMessageAddresseesViewModel ViewModel
		{
			// The `as` cast yields null when DataContext is unset or holds another type.
			get { return DataContext as NotificationEditorMessageAddresseesViewModel; }
			set { DataContext = value; }
		}

		public NotificationEditorMessageAddresseesView()
		{
			InitializeComponent();
		}
	}
}
