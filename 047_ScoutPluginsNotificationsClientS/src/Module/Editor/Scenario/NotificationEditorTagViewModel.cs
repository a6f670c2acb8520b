/*
 * Defines read-only view models for message tags and their properties, where each tag copies its
 * given property list into an observable collection for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public class NotificationEditorTagPropertyViewModel : ViewModelBase
	{
		public string TagId { get; }
		public string PropertyId { get; }
		public string Title { get; }

		public NotificationEditorTagPropertyViewModel(string tagId, string propertyId, string title)
		{
			TagId = tagId;
			PropertyId = propertyId;
			Title = title;
		}
	}

	public class NotificationEditorTagViewModel : ViewModelBase
	{
		public string TagId { get; }
		public string Title { get; }
		public ObservableCollection<NotificationEditorTagPropertyViewModel> Properties { get; }

		public NotificationEditorTagViewModel(
			string tagId,
			string title,
			IReadOnlyList<NotificationEditorTagPropertyViewModel> properties)
		{
			TagId = tagId;
			Title = title;
			// A null list is replaced by an empty ReadOnlyList, since the ObservableCollection
			// constructor throws on null. The items are copied, so later changes to Properties
			// leave the caller's list untouched.
			Properties = new ObservableCollection<NotificationEditorTagPropertyViewModel>(properties ?? new ReadOnlyList<NotificationEditorTagPropertyViewModel>());
		}
	}
}
