/*
 * A visible, enabled editor mode tab that starts valid, and whose validity and message are set by
 * the caller through Validate.
 */
namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public sealed class NotificationEditorScenarioModeViewModel : NotificationEditorSubTabViewModel
	{
		public NotificationEditorScenarioModeViewModel(string title)
			: base(title)
		{
			IsVisible = true;
			IsEnabled = true;
			IsValid = true;
		}

		public void Validate(bool isValid, string validationText)
		{
			IsValid = isValid;
			ValidationText = validationText;
		}
	}
}
