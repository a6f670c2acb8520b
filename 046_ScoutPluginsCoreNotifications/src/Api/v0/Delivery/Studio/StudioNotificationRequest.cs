using System;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
	/// <summary>
	/// Specifies which notifications are to be retrieved.
	/// </summary>
	public sealed class StudioNotificationRequest
	{
		/// <summary>
		/// The time above which the notifications are desired. If null, no time limit is specified.
		/// </summary>
		public readonly DateTime? LastNotificationTimeUtc;



		/// <summary>
		/// Initializes a new instance of the <see cref="StudioNotificationRequest"/> class.
		/// </summary>
		/// <param name="lastNotificationTimeUtc">
		/// The time above which the notifications are desired. If null, notifications from any time are accepted.
		/// </param>
		public StudioNotificationRequest(DateTime? lastNotificationTimeUtc)
		{
			// Null means no lower time bound; the writer sends it as an absent nullable value.
			LastNotificationTimeUtc = lastNotificationTimeUtc;
		}
	}
}
