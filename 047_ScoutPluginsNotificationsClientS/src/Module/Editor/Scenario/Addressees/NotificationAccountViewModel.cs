using Scout.Infrastructure.Authorization;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
	/// <summary>
	/// A user account offered as an addressee.
	/// </summary>
	public class NotificationAccountViewModel
	{
		public NotificationAccountViewModel(int accountId, AccountType accountType, string name, string login)
		{
			AccountId = accountId;
			AccountType = accountType;
			Name = name;
			Login = login;
		}

		public int AccountId { get; private set; }

		public AccountType AccountType { get; private set; }

		public string Name { get; private set; }

		public string Login { get; private set; }

		/// <summary>
		/// The name with the login beside it; the login alone when there is no name.
		/// </summary>
		public string DisplayText
		{
			get
			{
				if (string.IsNullOrEmpty(Name))
				{
					return Login;
				}
				return string.IsNullOrEmpty(Login) ? Name : string.Format("{0} ({1})", Name, Login);
			}
		}
	}
}
