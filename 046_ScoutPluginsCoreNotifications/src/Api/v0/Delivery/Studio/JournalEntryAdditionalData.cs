using System;

using Scout.Plugins.Core.Notifications.Core;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    /// <summary>
    /// Provides access to additional properties from JournalEntry.AdditionalData.
    /// </summary>
    public sealed class JournalEntryAdditionalData
	{
		/// <summary>
		/// Properties container.
		/// </summary>
		public readonly PropertyContainer Properties;



		/// <summary>
		/// Initializes a new instance of the <see cref="JournalEntryAdditionalData"/> class.
		/// </summary>
		/// <param name="properties"> Properties container. </param>
		public JournalEntryAdditionalData(PropertyContainer properties)
		{
			// A null container is replaced by an empty one, so every getter below can run without
			// a null check and returns an absent value instead of throwing.
			Properties = properties ?? new PropertyContainer();
		}

        /// <summary>
        /// Starts an editor over this instance's properties; edits are seen here only through a new
        /// container taken from the editor.
        /// </summary>
        public JournalEntryAdditionalDataEditor ToEditor()
        {
            // Passes the same container reference; whether the editor copies it is decided by the
            // editor class.
            return new JournalEntryAdditionalDataEditor(Properties);
        }


		/// <summary>
		/// Gets the ID of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public Int32? TriggerId { get { return Properties.GetInt32(CoreNotificationProperties.Trigger.Id); } }

		/// <summary>
		/// Gets the type of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public Guid? TriggerType { get { return Properties.GetGuid(CoreNotificationProperties.Trigger.Type); } }

		/// <summary>
		/// Gets the name of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public string TriggerName { get { return Properties.GetString(CoreNotificationProperties.Trigger.Name); } }

		/// <summary>
		/// Gets the id of unit that raised the event.
		/// </summary>
		public Int32? UnitId { get { return Properties.GetInt32(CoreNotificationProperties.Unit.Id); } }

		/// <summary>
		/// Gets the name of unit that raised the event.
		/// </summary>
		public string UnitName { get { return Properties.GetString(CoreNotificationProperties.Unit.Name); } }

		/// <summary>
		/// Gets the unique identifier of the unit.
		/// </summary>
		public string UnitStateNumber { get { return Properties.GetString(CoreNotificationProperties.Unit.StateNumber); } }

		/// <summary>
		/// Gets the notification text.
		/// </summary>
		public string Text { get { return Properties.GetString(CoreNotificationProperties.Content.Text); } }

		/// <summary>
		/// Gets the title of notification.
		/// </summary>
		public string Title { get { return Properties.GetString(CoreNotificationProperties.Content.Title); } }

		/// <summary>
		/// Gets the start of UTC-time duration of the event.
		/// </summary>
		public DateTime? EventBeginUtc { get { return Properties.GetDateTimeUtc(CoreNotificationProperties.Event.BeginUtc); } }

		/// <summary>
		/// Gets the end of UTC-time duration of the event.
		/// </summary>
		public DateTime? EventEndUtc { get { return Properties.GetDateTimeUtc(CoreNotificationProperties.Event.EndUtc); } }

		/// <summary>
		/// Gets the UTC-Time of event's generation timestamp.
		/// </summary>
		public DateTime? GenerationTimestampUtc { get { return Properties.GetDateTimeUtc(CoreNotificationProperties.Event.GenerationUtc); } }

		/// <summary>
		/// Gets the address of the event.
		/// </summary>
		public string Address { get { return Properties.GetString(CoreNotificationProperties.Address.Text); } }

		/// <summary>
		/// The key under which the <see cref="PropertyContainer"/> with <see cref="CustomEventData"/> is stored.
		/// </summary>
		public static readonly string CustomEventDataKey = "event_custom";

		/// <summary>
		/// Gets the custom event data channel.
		/// </summary>
		public PropertyContainer CustomEventData { get { return Properties.GetNestedProperties(CustomEventDataKey); } }
	}
}
