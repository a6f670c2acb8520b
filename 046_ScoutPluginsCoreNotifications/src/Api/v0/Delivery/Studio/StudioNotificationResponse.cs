using System.Collections.Generic;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
	/// <summary>
	/// Result of a request to retrieve studio notifications.
	/// </summary>
	public sealed class StudioNotificationResponse
	{
		/// <summary>
		/// Notifications satisfying the request's conditions.
		/// </summary>
		public readonly IReadOnlyCollection<StudioNotificationItem> Notifications;

		/// <summary>
		/// Error encountered during the request. If null, there was no error.
		/// </summary>
		public readonly StudioNotificationError? Error;

		/// <summary>
		/// Additional information on the error.
		/// </summary>
		public readonly string ErrorText;



		/// <summary>
		/// Used by the reader, where items and an error may both be present or both be absent.
		/// </summary>
		internal StudioNotificationResponse(IReadOnlyCollection<StudioNotificationItem> notifications, StudioNotificationError? error, string errorText)
		{
			Notifications = notifications;
			Error = error;
			ErrorText = errorText;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioNotificationResponse"/> class containing an error.
		/// </summary>
		/// <param name="error"> The error encountered during the request. </param>
		/// <param name="errorText"> Additional information on the error. </param>
		public StudioNotificationResponse(StudioNotificationError error, string errorText = null)
		{
			// Notifications stays null here, so callers must check Error before enumerating.
			Error = error;
			ErrorText = errorText;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioNotificationResponse"/> class containing the notification items.
		/// </summary>
		/// <param name="notifications"> Notifications to pass to the client. </param>
		public StudioNotificationResponse(IReadOnlyCollection<StudioNotificationItem> notifications)
		{
			// Error stays null, which marks success.
			Notifications = notifications;
		}


		/// <summary>
		/// Lets a method declared to return this response simply return an error value.
		/// </summary>
		public static implicit operator StudioNotificationResponse(StudioNotificationError error)
		{
			return new StudioNotificationResponse(error);
		}
	}
}
