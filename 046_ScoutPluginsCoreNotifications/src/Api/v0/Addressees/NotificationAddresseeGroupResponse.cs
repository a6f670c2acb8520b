namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	/// <summary>
	/// Represents notification addressee group response.
	/// </summary>
	public class NotificationAddresseeGroupResponse
	{
		#region Properties

		/// <summary>
		/// Addressee group.
		/// </summary>
		public NotificationAddresseeGroupDto AddresseeGroup { get; private set; }

		/// <summary>
		/// Request operation success state.
		/// </summary>
		public bool IsSuccess { get; private set; }

		/// <summary>
		/// Request error message.
		/// </summary>
		public string ErrorMessage { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationAddresseeGroupResponse" /> class.
		/// </summary>
		/// <param name="isSuccess">Request operation success state.</param>
		/// <param name="addresseeGroup">Addressee group.</param>
		/// <param name="errorMessage">Error message.</param>
		public NotificationAddresseeGroupResponse(bool isSuccess, NotificationAddresseeGroupDto addresseeGroup, string errorMessage = null)
		{
			// AddresseeGroup may be null, for example on failure.
			IsSuccess = isSuccess;
			AddresseeGroup = addresseeGroup;
			ErrorMessage = errorMessage;
		}

		#endregion
	}
}
