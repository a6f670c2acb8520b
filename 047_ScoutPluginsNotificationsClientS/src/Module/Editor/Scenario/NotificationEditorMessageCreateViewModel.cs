/*
 * Backs the dialog for creating a notification message. The constructor preselects the first
 * non-null channel it is given, and the user then edits a name and a channel. Choosing a channel
 * fills in a default name until the user types one. Every name or channel change re-evaluates the
 * OK command, and the OK and Cancel buttons raise Completed with true or false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Notifications.Client.Studio.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario
{
	public class NotificationEditorMessageCreateViewModel : ViewModelBase, IDialog
	{
		public NotificationEditorMessageCreateViewModel(IReadOnlyList<NotificationEditorChannelViewModel> channels)
		{
			// A null list yields an empty collection, so the Count check below and CanSave handle
			// the no-channel case instead of throwing.
			Channels = new ObservableCollection<NotificationEditorChannelViewModel>(channels ?? new ObservableCollection<NotificationEditorChannelViewModel>());
			SaveCommand = new DelegateCommand(Save, CanSave);
			CancelCommand = new DelegateCommand(Cancel);
			DialogButton[] buttons =
			{
					DialogButton.CreateOkButton(SaveCommand),
					DialogButton.CreateCancelButton(CancelCommand)
			};
			HeaderSettings = new DialogHeaderSettings(Resources.NotificationEditor_MessagesPage_CreateDialog_Title);
			FooterSettings = new DialogFooterSettings(buttons);

			if (Channels.Count > 0)
			{
				// Set once the first non-null channel has been selected; every later channel is
				// explicitly deselected, so only that one is left with IsSelected true.
				bool first = false;
				foreach (NotificationEditorChannelViewModel channel in Channels)
				{
					if (channel != null)
					{
						if (!first)
						{
							channel.IsSelected = true;
							SelectedChannel = channel;
							first = true;
						}
						else
						{
							channel.IsSelected = false;
						}
					}
				}
			}
		}

		private NotificationEditorChannelViewModel _selectedChannel;
		private string _name;
		/// <summary>
		/// True once Name has been assigned through its setter, even to an empty string; from then
		/// on, channel changes no longer overwrite the name.
		/// </summary>
		private bool _isNameChanged;

		public ObservableCollection<NotificationEditorChannelViewModel> Channels { get; }

		public NotificationEditorChannelViewModel SelectedChannel
		{
			get { return _selectedChannel; }
			set
			{
				// Null is ignored, so once a channel is chosen the selection cannot be cleared
				// through this setter.
				if (value == null)
				{
					return;
				}
				_selectedChannel = value;
				if (!_isNameChanged)
				{
					// Writes the field directly so _isNameChanged stays false; selecting a channel
					// whose TypeName is Email gives the default-name resource followed by "
					// (Email)".
					_name = string.Format("{0} ({1})", Resources.NotificationEditor_MessagesPage_CreateDialog_DefaultName, value.TypeName);
					RaisePropertyChanged("Name");
				}
				RaisePropertyChanged("SelectedChannel");
				InvalidateCommands();
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				_isNameChanged = true;
				RaisePropertyChanged("Name");
				InvalidateCommands();
			}
		}

		public event EventHandler<DialogResultEventArgs> Completed;

		public DialogHeaderSettings HeaderSettings { get; }

		public DialogFooterSettings FooterSettings { get; }

		public DelegateCommand SaveCommand { get; }

		public DelegateCommand CancelCommand { get; }

		private void Save()
		{
			Completed?.Invoke(this, new DialogResultEventArgs(true));
		}

		private bool CanSave()
		{
			return !string.IsNullOrEmpty(Name) && SelectedChannel != null;
		}

		private void Cancel()
		{
			Completed?.Invoke(this, new DialogResultEventArgs(false));
		}

		private void InvalidateCommands()
		{
			SaveCommand.RaiseCanExecuteChanged();
			CancelCommand.RaiseCanExecuteChanged();
		}

		public override string this[string columnName]
		{
			get
			{
				// Returns the empty-field message for a blank Name or a missing channel; an empty
				// string means the column has no error.
				if (columnName == "Name" && string.IsNullOrEmpty(Name))
				{
					return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
				}
				if (columnName == "SelectedChannel" && SelectedChannel == null)
				{
					return Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
				}
				return string.Empty;
			}
		}
	}
}
