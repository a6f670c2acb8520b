using System;

using Scout.Plugins.Core.Notifications.Core;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Platform.Library;


namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    /// <summary>
    /// Editor for <see cref="JournalEntryAdditionalData"/>.
    /// </summary>
    public sealed class JournalEntryAdditionalDataEditor
	{
		/// <summary>
		/// All typed properties read and write through this editor with the same keys as
		/// JournalEntryAdditionalData, so both views agree on the stored layout.
		/// </summary>
		private readonly PropertyContainerEditor _editor;



		/// <summary>
		/// Initializes a new instance of the <see cref="JournalEntryAdditionalDataEditor"/> class.
		/// </summary>
		/// <param name="properties"> Properties of the container to edit. </param>
		public JournalEntryAdditionalDataEditor(PropertyContainer properties = null)
		{
			// A null argument is allowed by default and is handed straight to the editor.
			_editor = new PropertyContainerEditor(properties);
		}



		/// <summary>
		/// Builds a read-only view from the editor's current state; later edits do not reach a view
		/// built earlier unless the editor shares its storage.
		/// </summary>
		public JournalEntryAdditionalData ToContainer()
        {
			return new JournalEntryAdditionalData(_editor.ToContainer());
        }


		/// <summary>
		/// Gets or sets the ID of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public Int32? TriggerId { get { return _editor.GetInt32(CoreNotificationProperties.Trigger.Id); } set { _editor.SetInt32(CoreNotificationProperties.Trigger.Id, value); } }

		/// <summary>
		/// Gets or sets the type of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public Guid? TriggerType { get { return _editor.GetGuid(CoreNotificationProperties.Trigger.Type); } set { _editor.SetGuid(CoreNotificationProperties.Trigger.Type, value); } }

		/// <summary>
		/// Gets or sets the name of triggering event (<see cref="StudioNotification"/>).
		/// </summary>
		public string TriggerName { get { return _editor.GetString(CoreNotificationProperties.Trigger.Name); } set { _editor.SetString(CoreNotificationProperties.Trigger.Name, value); } }

		/// <summary>
		/// Gets or sets the id of unit that raised the event.
		/// </summary>
		public Int32? UnitId { get { return _editor.GetInt32(CoreNotificationProperties.Unit.Id); } set { _editor.SetInt32(CoreNotificationProperties.Unit.Id, value); } }

		/// <summary>
		/// Gets or sets the name of unit that raised the event.
		/// </summary>
		public string UnitName { get { return _editor.GetString(CoreNotificationProperties.Unit.Name); } set { _editor.SetString(CoreNotificationProperties.Unit.Name, value); } }

		/// <summary>
		/// Gets or sets the unique identifier of the unit.
		/// </summary>
		public string UnitStateNumber { get { return _editor.GetString(CoreNotificationProperties.Unit.StateNumber); } set { _editor.SetString(CoreNotificationProperties.Unit.StateNumber, value); } }

		/// <summary>
		/// Gets or sets the notification text.
		/// </summary>
		public string Text { get { return _editor.GetString(CoreNotificationProperties.Content.Text); } set { _editor.SetString(CoreNotificationProperties.Content.Text, value); } }

		/// <summary>
		/// Gets or sets the title of notification.
		/// </summary>
		public string Title { get { return _editor.GetString(CoreNotificationProperties.Content.Title); } set { _editor.SetString(CoreNotificationProperties.Content.Title, value); } }

		/// <summary>
		/// Gets or sets the start of UTC-time duration of the event.
		/// </summary>
		public DateTime? EventBeginUtc { get { return _editor.GetDateTimeUtc(CoreNotificationProperties.Event.BeginUtc); } set { _editor.SetDateTimeUtc(CoreNotificationProperties.Event.BeginUtc, value); } }

		/// <summary>
		/// Gets or sets the end of UTC-time duration of the event.
		/// </summary>
		public DateTime? EventEndUtc { get { return _editor.GetDateTimeUtc(CoreNotificationProperties.Event.EndUtc); } set { _editor.SetDateTimeUtc(CoreNotificationProperties.Event.EndUtc, value); } }

		/// <summary>
		/// Gets or sets the UTC-Time of event's generation timestamp.
		/// </summary>
		public DateTime? GenerationTimestampUtc { get { return _editor.GetDateTimeUtc(CoreNotificationProperties.Event.GenerationUtc); } set { _editor.SetDateTimeUtc(CoreNotificationProperties.Event.GenerationUtc, value); } }

		/// <summary>
		/// Gets or sets the address of the event.
		/// </summary>
		public string Address { get { return _editor.GetString(CoreNotificationProperties.Address.Text); } set { _editor.SetString(CoreNotificationProperties.Address.Text, value); } }

		/// <summary>
		/// Gets or sets the custom event data channel.
		/// </summary>
		public PropertyContainer CustomEventData { get { return _editor.GetNestedProperties(JournalEntryAdditionalData.CustomEventDataKey); } set { _editor.SetNestedProperties(JournalEntryAdditionalData.CustomEventDataKey, value); } }
	}
}
