/*
 * Describes one notification channel to choose from in the scenario editor. Id, type, name and a
 * display label are fixed at construction, and only IsSelected changes, raising a property change.
 */
#region Using Directives

using System;

using Scout.Plugins.Core.Notifications.Channels;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public class NotificationEditorChannelViewModel : Scout.Infrastructure.Client.ViewModelBase
	{
		#region Public properties

		#region Id

		public int Id { get; }

		#endregion

		#region Type

		public Guid Type { get; }

		#endregion

		#region Name

		public string Name { get; }

		#endregion

		#region TypeName

		public string TypeName { get; }

		#endregion

		#region NameWithType

		public string NameWithType { get; }

		#endregion

		#region IsSelected

		private bool _isSelected;

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				_isSelected = value;
				RaisePropertyChanged(nameof(IsSelected));
			}
		}

		#endregion

		#endregion

		#region Public methods

		public NotificationEditorChannelViewModel( int id, Guid type, string name )
		{
			Id = id;
			Type = type;
			Name = name;

			string typeName = null;

			// Any exception from the descriptor lookup is swallowed. A missing or empty title
			// falls back to the type's Guid text, so TypeName is never empty.
			try
			{
				NotificationChannelDescriptor descriptor = NotificationChannelDescriptionController.Instance.GetDescriptor( type );

				if ( descriptor != null )
				{
					typeName = descriptor.Title;
				}
			}
			catch ( Exception )
			{
			}

			if ( string.IsNullOrEmpty( typeName ) )
			{
				typeName = type.ToString();
			}

			TypeName = typeName;

			// Example: name Ops with descriptor title Mail gives "Ops (Mail)"; without a title,
			// the Guid appears in the parentheses.
			NameWithType = $"{name} ({typeName})";
		}

		#endregion
	}
}
