/*
 * Edits a drivers group's name and description on local copies and writes them to the DTO only
 * when OK is pressed. Completed reports true for OK and false for Cancel. OK is enabled only for a
 * non-empty name while the model is not busy and the server is connected. Connection changes
 * re-check that condition on the UI thread.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Explorer.Properties;
using Scout.Plugins.Core.Drivers;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
	public class EditDriversGroupViewModel : ViewModelBase, IDialog
	{
		private readonly DriversGroupDto _group;
		private readonly bool _isAdding;
		public event EventHandler<DialogResultEventArgs> Completed;
		private readonly DialogHeaderSettings _headerSettings;
		private readonly DialogFooterSettings _footerSettings;
		private DelegateCommand OkCommand { get; set; }
		private DelegateCommand CancelCommand { get; set; }
		private string _name;
		private string _description;

		public DriversGroupDto Group { get { return _group; } }		
		
		public EditDriversGroupViewModel(DriversGroupDto group, bool isAdding) 
		{
			_group = group;
			// Copies the values so edits leave the DTO untouched until Ok writes them back.
			_name = group.Name;
			_description = group.Description;
			_isAdding = isAdding;
			OkCommand = new DelegateCommand(Ok, CanOk);
			CancelCommand = new DelegateCommand(Cancel);	
			var dialogHeader = _isAdding ? Resources.EditDriversGroupViewModel_AddTitle : Resources.EditDriversGroupViewModel_EditTitle;
			_headerSettings = new DialogHeaderSettings(dialogHeader);
			_footerSettings = new DialogFooterSettings(CreateButtons());
		}

		public void OnConnectionStateChanged(object sender, EventArgs e)
		{
			// Re-checking whether OK can run is posted to the UI thread with BeginInvoke.
			ThreadExtensions.BeginInvokeInUiThread(RaiseOkCanExecuteChanged);
		}

		private IEnumerable<DialogButton> CreateButtons()
		{
			return new List<DialogButton> { DialogButton.CreateOkButton(OkCommand, false), DialogButton.CreateCancelButton(CancelCommand, false) };
		}

		public DialogHeaderSettings HeaderSettings { get { return _headerSettings; } }

		public DialogFooterSettings FooterSettings { get { return _footerSettings; } }

		public string Name 
		{
			get { return _name; }
			set 
			{
				_name = value;
				RaisePropertyChanged("Name");
				// Name is part of CanOk, so each edit re-checks whether OK can run.
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		public string Description 
		{
			get { return _description; }
			set 
			{
				_description = value;
				RaisePropertyChanged("Description");
			}
		}

		private void Ok()
		{
			_group.Name = Name;
			_group.Description = Description;
			if (Completed != null)
				Completed(this, new DialogResultEventArgs(true));
		}

		private bool CanOk() 
		{
			return !string.IsNullOrEmpty(Name) && !IsBusy && ScoutServerConnection.Instance.IsConnected;
		}

		private void Cancel()
		{
			// Restores the fields from the DTO before reporting, which also raises property
			// changes and re-checks OK.
			Name = _group.Name;
			Description = _group.Description;
			if(Completed != null)
				Completed(this, new DialogResultEventArgs(false));
		}

		public override string this[string columnName]
		{
			get
			{
				// Only Name is validated, and an empty or null value returns the empty-field
				// message.
				if (columnName == "Name" && string.IsNullOrEmpty(Name))
					return Resources.Validation_EmptyField;
				
				return string.Empty;
			}
		}

		private void RaiseOkCanExecuteChanged()
		{
			OkCommand.RaiseCanExecuteChanged();
		}
	}
}
