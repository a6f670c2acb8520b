using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	/// <summary>
	/// Represents notification addressee gropu.
	/// </summary>
	public class NotificationAddresseeGroupDto
	{
		#region Properties

		/// <summary>
		/// Unique id of notification addressee group.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Id of company which notification addressee group belongs to.
		/// </summary>
		public int CompanyId { get; private set; }

		/// <summary>
		/// Notification addressee group name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Id collection of addressee employees.
		/// </summary>
		public IReadOnlyList<int> EmployeeIds { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationAddresseeGroupDto"/> class.
		/// </summary>
		/// <param name="id">Notification addressee group id.</param>
		/// <param name="companyId">Company id.</param>
		/// <param name="name">Addressee name.</param>
		/// <param name="employeeIds">Employee id collection.</param>
		public NotificationAddresseeGroupDto(int id, int companyId, string name, IReadOnlyList<int> employeeIds)
		{
			// Stored without checks; EmployeeIds may be null or hold duplicates as given.
			Id = id;
			CompanyId = companyId;
			Name = name;
			// The list reference is kept as passed in, with no copy made here.
			EmployeeIds = employeeIds;
		}

		#endregion
	}
}
