namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
	/// <summary>
	/// Represents notification channel response.
	/// </summary>
	public class NotificationChannelResponse
	{
		#region Properties

		/// <summary>
		/// Notification channel.
		/// </summary>
		public NotificationChannelDto Channel { get; private set; }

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
		/// Initializes a new instance of the <see cref="NotificationChannelResponse" /> class.
		/// </summary>
		/// <param name="isSuccess">Request operation success state.</param>
		/// <param name="channel">Notification channel.</param>
		/// <param name="errorMessage">Error message.</param>
		public NotificationChannelResponse(bool isSuccess, NotificationChannelDto channel, string errorMessage = null)
		{
			// Channel may be null, for example when the request failed.
			IsSuccess = isSuccess;
			Channel = channel;
			ErrorMessage = errorMessage;
		}

		#endregion
	}
}
