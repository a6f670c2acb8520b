using System;
using System.Collections.Generic;
using Scout.Infrastructure;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
	/// <summary>
	/// The addressees selected for one message: groups, employees and accounts by id, virtual
	/// addressees by their editor id.
	/// </summary>
	public class NotificationEditorAddresseeSet
	{
		public NotificationEditorAddresseeSet(IReadOnlyList<int> addresseeGroupIds, IReadOnlyList<int> employeeIds, IReadOnlyList<int> accountIds, IReadOnlySet<Guid> virtualAddresseeIds)
		{
			AddresseeGroupIds = addresseeGroupIds;
			EmployeeIds = employeeIds;
			AccountIds = accountIds;
			VirtualAddresseeIds = virtualAddresseeIds;
		}

		public IReadOnlyList<int> AddresseeGroupIds { get; private set; }

		public IReadOnlyList<int> EmployeeIds { get; private set; }

		public IReadOnlyList<int> AccountIds { get; private set; }

		public IReadOnlySet<Guid> VirtualAddresseeIds { get; private set; }
	}
}
