using System;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
	/// <summary>
	/// An addressee typed in by hand (not a user or an employee); the id only tells such addressees
	/// apart inside the editor and is not stored on the server.
	/// </summary>
	public class NotificationEditorVirtualAddressee
	{
		public NotificationEditorVirtualAddressee(Guid id, string name, string email, string phoneNumber)
		{
			Id = id;
			Name = name;
			Email = email;
			PhoneNumber = phoneNumber;
		}

		public Guid Id { get; private set; }

		public string Name { get; private set; }

		public string Email { get; private set; }

		public string PhoneNumber { get; private set; }
	}
}
