using System.Collections.Generic;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
	/// <summary>
	/// Represents response object containing collection of notification channels.
	/// </summary>
	public class NotificationChannelPreviewCollectionResponse
	{
		#region Properties

		/// <summary>
		/// Read-only list of notification channels.
		/// </summary>
		public IReadOnlyList<NotificationChannelPreviewDto> Channels { get; private set; }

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
		/// Initializes a new instance of the <see cref="NotificationChannelPreviewCollectionResponse"/> class.
		/// </summary>
		/// <param name="isSuccess">Request operation success state.</param>
		/// <param name="channels">Channels collection.</param>
		/// <param name="errorMessage">Error message.</param>
		public NotificationChannelPreviewCollectionResponse(bool isSuccess, IReadOnlyList<NotificationChannelPreviewDto> channels, string errorMessage = null)
		{
			// Channels may be null; the writer sends a null list as an empty one.
			IsSuccess = isSuccess;
			Channels = channels;
			// Null by default, so a success response normally carries no message.
			ErrorMessage = errorMessage;
		}

		#endregion
	}
}
