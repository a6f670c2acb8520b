namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	/// <summary>
	/// Represents prview of notfication addressee group.
	/// </summary>
	public class NotificationAddresseeGroupPreviewDto
	{

		#region Properties

		/// <summary>
		/// Unique id of notification adressee group.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Notification addressee group name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Number of employees.
		/// </summary>
		public int Employees { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationAddresseeGroupPreviewDto"/> class.
		/// </summary>
		/// <param name="id">notification addressee group id.</param>
		/// <param name="name">Adresssee group name.</param>
		/// <param name="employees">Number of employees in group.</param>
		public NotificationAddresseeGroupPreviewDto(int id, string name, int employees)
		{
			// Employees is a count only, so a preview does not carry the employee ids.
			Id = id;
			Name = name;
			Employees = employees;
		}

		#endregion

	}
}
