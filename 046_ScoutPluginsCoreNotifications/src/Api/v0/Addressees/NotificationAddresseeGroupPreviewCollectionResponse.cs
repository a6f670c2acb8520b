using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
	/// <summary>
	/// Represents response object containing collection of notification adressee group.
	/// </summary>
	public class NotificationAddresseeGroupPreviewCollectionResponse
	{
		#region Properties

		/// <summary>
		/// Read-only list of notification adressee groups.
		/// </summary>
		public IReadOnlyList<NotificationAddresseeGroupPreviewDto> AddresseeGroups { get; private set; }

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
		/// Initializes a new instance of the <see cref="NotificationAddresseeGroupPreviewCollectionResponse"/> class.
		/// </summary>
		/// <param name="isSuccess">Request operation success state.</param>
		/// <param name="addresseeGroups">Notification addressee groups collection.</param>
		/// <param name="errorMessage">Error message.</param>
		public NotificationAddresseeGroupPreviewCollectionResponse(bool isSuccess, IReadOnlyList<NotificationAddresseeGroupPreviewDto> addresseeGroups, string errorMessage = null)
		{
			// AddresseeGroups may be null when the request did not succeed.
			IsSuccess = isSuccess;
			AddresseeGroups = addresseeGroups;
			// Defaults to null when the caller gives no message.
			ErrorMessage = errorMessage;
		}

		#endregion
	}
}
