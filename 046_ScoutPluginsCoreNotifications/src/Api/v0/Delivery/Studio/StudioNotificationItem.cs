using System;

using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
	/// <summary>
	/// Notification item in <see cref="StudioNotificationResponse"/>.
	/// </summary>
	public sealed class StudioNotificationItem
	{
		/// <summary>
		/// The server's time in UTC timezone when the notification was received.
		/// </summary>
		public readonly DateTime ReceiveTimeUtc;

		/// <summary>
		/// The beginning of the event in local time on the machine where the event was generated.
		/// </summary>
		public readonly DateTime EventBegin;

		/// <summary>
		/// The end of the event in local time on the machine where the event was generated.
		/// </summary>
		public readonly DateTime EventEnd;

		/// <summary>
		/// The trigger that generated the event.
		/// </summary>
		public readonly Guid TriggerType;

		/// <summary>
		/// The title of the event.
		/// </summary>
		public readonly string Title;

		/// <summary>
		/// The text of the event.
		/// </summary>
		public readonly string Text;

		/// <summary>
		/// The colour of the event to display.
		/// </summary>
		public readonly StudioNotificationColor Color;

		/// <summary>
		/// The event's properties.
		/// </summary>
		public readonly PropertyContainer Properties;



		/// <summary>
		/// Initializes a new instance of the <see cref="StudioNotificationItem"/> class.
		/// </summary>
		/// <param name="receiveTimeUtc"> The server's time in UTC timezone when the notification was received. </param>
		/// <param name="eventBegin"> The beginning of the event in local time on the machine where the event was generated. </param>
		/// <param name="eventEnd"> The end of the event in local time on the machine where the event was generated. </param>
		/// <param name="triggerType"> The trigger that generated the event. </param>
		/// <param name="title"> The title of the event. </param>
		/// <param name="text"> The text of the event. </param>
		/// <param name="color"> The colour of the event to display. </param>
		/// <param name="properties"> The event's properties. </param>
		public StudioNotificationItem(DateTime receiveTimeUtc, DateTime eventBegin, DateTime eventEnd, Guid triggerType, string title, string text, StudioNotificationColor color, PropertyContainer properties)
		{
			// Values are stored as given; no field is checked, so Title, Text and Properties may
			// be null.
			ReceiveTimeUtc = receiveTimeUtc;
			// EventBegin and EventEnd are local to the generating machine, unlike ReceiveTimeUtc,
			// so they cannot be compared with it directly.
			EventBegin = eventBegin;
			EventEnd = eventEnd;
			TriggerType = triggerType;
			Title = title;
			Text = text;
			Color = color;
			// Properties can be null here, because the reader decodes it as a nullable class.
			Properties = properties;
		}
	}
}
