/*
 * Holds one configured notification message in the scenario editor: its name, channel, template,
 * addressees, and time zone and culture settings. The channel type's display name is resolved once
 * at construction. Validity is set from outside through Validate rather than computed per
 * property.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public class NotificationEditorMessageViewModel : ViewModelBase
	{
		public NotificationEditorMessageViewModel(
				string name,
				int channelId,
				Guid channelType,
				string channelName,
				INotificationChannelMessageTemplate template,
				NotificationEditorAddresseeSet addresseeSet,
				string timezoneOlsonId,
				string culture,
				string uiCulture)
		{
			Name = name;
			ChannelId = channelId;
			ChannelTypeId = channelType;
			ChannelName = channelName;
			Template = template;
			AddresseeSet = addresseeSet;
			TimezoneOlsonId = timezoneOlsonId;
			Culture = culture;
			UiCulture = uiCulture;

			NotificationChannelDescriptor descriptor = NotificationChannelDescriptionController.Instance.GetDescriptor(channelType);
			// Falls back to the Guid's string form when no descriptor is found for the type or its
			// title is null.
			ChannelTypeName = descriptor?.Title ?? channelType.ToString();
		}

		private string _name;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged("Name");
			}
		}

		public int ChannelId { get; }

		public string ChannelName { get; }

		public Guid ChannelTypeId { get; }

		public string ChannelTypeName { get; }

		public INotificationChannelMessageTemplate Template { get; set; }

		public NotificationEditorAddresseeSet AddresseeSet { get; set; }

		public string TimezoneOlsonId { get; }

		public string Culture { get; }

		public string UiCulture { get; }

		public override string this[string columnName]
		{
			// No property-level errors are reported; overall validity comes only from Validate.
			get { return string.Empty; }
		}

		public void Validate(bool isValid, string validationText)
		{
			IsValid = isValid;
			ValidationText = validationText;
		}
	}
}
