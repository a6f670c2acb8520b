/*
 * Backs the create-notification dialog, where the user types a name and picks a trigger type. The
 * type list is built once in the constructor from the registered trigger descriptors. A type is
 * offered only if an editor can be obtained for it. Every change to Name or SelectedType
 * re-queries the commands, so OK becomes enabled once both values are present. OK and Cancel raise
 * Completed with true or false, and the chosen values stay readable on this object afterwards.
 */
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Triggers;
using System.Collections.Generic;
using System.ComponentModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;

namespace Scout.Plugins.Notifications.Client.Studio.Module.NotificationList
{
    public class NotificationCreateDialogViewModel : ViewModelBase, IDialog
    {
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
                // Each keystroke bound to Name re-evaluates CanSave, so the OK button tracks the
                // text as it changes.
                InvalidateCommands();
            }
        }

        private string _name;

        public NotificationCreateDialogTypeViewModel SelectedType
        {
            get { return _selectedType; }
            set
            {
                // Null is ignored, so once a type has been picked the binding cannot clear it.
                // SelectedType is null only until the first pick.
                if (value == null)
                    return;

                _selectedType = value;
                RaisePropertyChanged("SelectedType");
                InvalidateCommands();
            }
        }

        private NotificationCreateDialogTypeViewModel _selectedType;

        public ObservableCollection<NotificationCreateDialogTypeViewModel> Types { get; }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public NotificationCreateDialogViewModel()
        {
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            // The OK and Cancel buttons are bound to the same command instances, so enabling
            // follows CanSave.
            DialogButton[] dialogButtons =
                {DialogButton.CreateOkButton(SaveCommand, false), DialogButton.CreateCancelButton(CancelCommand, false)};
            HeaderSettings = new DialogHeaderSettings(Properties.Resources.NotificationList_CreateDialog_Title);
            FooterSettings = new DialogFooterSettings(dialogButtons);

            // When the controller is not available, an empty dictionary takes its place and Types
            // ends up empty.
            var types = NotificationTriggerDescriptionController.Instance?.GetAllDescriptors() ??
                        new ReadOnlyDictionary<System.Guid, NotificationTriggerDescriptor>(new Dictionary<System.Guid, NotificationTriggerDescriptor>());
            List<NotificationCreateDialogTypeViewModel> items = new List<NotificationCreateDialogTypeViewModel>(types.Count);

            foreach (var keyvalue in types)
            {
                if (keyvalue.Value == null)
                    continue;

                // A type is kept only when an editor comes back for it. An exception from
                // GetEditor is treated the same as having no editor.
                try
                {
                    if (NotificationTriggerEditController.Instance?.GetEditor(keyvalue.Key) == null)
                        continue;
                }
                catch (System.Exception)
                {
                    continue;
                }
                NotificationCreateDialogTypeViewModel item = new NotificationCreateDialogTypeViewModel(keyvalue.Key, keyvalue.Value.Title);
                items.Add(item);
            }

            // Types is fixed from here on. Its order follows the enumeration order of the
            // descriptor dictionary.
            Types = new ObservableCollection<NotificationCreateDialogTypeViewModel>(items);
        }

        public event System.EventHandler<DialogResultEventArgs> Completed;

        private void Save()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private bool CanSave()
        {
            // Example: a null or "" name disables OK, but a name of " " passes because only
            // emptiness is checked.
            return !string.IsNullOrEmpty(Name) && SelectedType != null;
        }

        private void Cancel()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        private void InvalidateCommands()
        {
            SaveCommand?.RaiseCanExecuteChanged();
            CancelCommand?.RaiseCanExecuteChanged();
        }

        #region Implementation of IDataErrorInfo

        /// <summary>
        /// Returns the error text for an empty property, and an empty string means the property is
        /// valid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name) == true)
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }
                if (columnName == "SelectedType")
                {
                    if (SelectedType == null)
                        return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }

                return string.Empty;
            }
        }

        #endregion

        public DialogHeaderSettings HeaderSettings { get; }
        public DialogFooterSettings FooterSettings { get; }
    }
}
