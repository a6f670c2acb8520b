namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Common.Commands
{
	/// <summary>
	/// The commands part of a trigger: off, a typed command or a command template by name.
	/// </summary>
	public class CoreNotificationTriggerCommandsCondition
	{
		public CoreNotificationTriggerCommandsCondition(bool isCommandsConditionDisabled, bool isCommandsFromTemplate, string commandText, string templateName)
		{
			IsCommandsConditionDisabled = isCommandsConditionDisabled;
			IsCommandsFromTemplate = isCommandsFromTemplate;
			CommandText = commandText;
			TemplateName = templateName;
		}

		public bool IsCommandsConditionDisabled { get; private set; }

		public bool IsCommandsFromTemplate { get; private set; }

		public string CommandText { get; private set; }

		public string TemplateName { get; private set; }
	}
}
