/*
 * Backs a settings dialog. SetSettings wraps each incoming setting in a SettingInfoViewModel,
 * sorts them by descending DisplayIndex, publishes the list and subscribes to each item's
 * PropertyChanged. Item changes to IsChanged, IsBusy or IsValid are folded into this view model's
 * own flags, and then the OK, Cancel and Apply commands are re-evaluated. Apply raises Applied and
 * clears every item's changed flag, while OK and Cancel report through Completed with true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Settings;
using Scout.Explorer.Modules.Settings.Properties;

namespace Scout.Explorer.Modules.Settings.Controller
{
    public class SettingsControllerViewModel : ViewModelBase, Scout.Infrastructure.Client.Dialog.IDialog
    {
        #region Fields

        /// <summary>
        /// Lock object taken only by SetSettings, so two calls cannot interleave building and
        /// replacing the list.
        /// </summary>
        private readonly object _locker;
        private ObservableCollection<SettingInfoViewModel> _settings;
        private SettingInfoViewModel _selectedSetting;
        #endregion

        #region Properties

        public ObservableCollection<SettingInfoViewModel> Settings
        {
            get { return _settings; }
            // SetSettings replaces the whole collection rather than editing it, so bindings learn
            // of the new list only through the explicit RaisePropertyChanged("Settings").
            private set { _settings = value; }
        }


        public SettingInfoViewModel SelectedSetting
        {
            get { return this._selectedSetting; }
            set
            {
                this._selectedSetting = value;
                RaisePropertyChanged("SelectedSetting");
            }
        }

        #endregion

        #region Constructor
        public SettingsControllerViewModel()
        {
            _locker = new object();

            this.Settings = new ObservableCollection<SettingInfoViewModel>();

            // Must run before the buttons below are created, because they capture the command
            // properties, which are still null until this call.
            this.InitCommands();
            var okbutton = DialogButton.CreateOkButton(this.FinishCommand, true);
            var cancelButton = DialogButton.CreateCancelButton(this.CancelCommand, true);
            var applyButton = DialogButton.CreateApplyButton(this.ApplyCommand, true);

            FooterSettings = new DialogFooterSettings(new[] {okbutton, cancelButton, applyButton});
            HeaderSettings = new DialogHeaderSettings(Resources.Controller_Title);
        }
        #endregion

        #region Commands

        private void InitCommands()
        {
            ApplyCommand = new DelegateCommand(ApplyCommandExecute, ApplyCommandCanExecute);
            FinishCommand = new DelegateCommand(FinishCommandExecute, FinishCommandCanExecute);
            CancelCommand = new DelegateCommand(CancelCommandExecute, CancelCommandCanExecute);
        }

        public DelegateCommand ApplyCommand { get; private set; }

        public DelegateCommand FinishCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        #endregion

        #region Events

        public event EventHandler Applied;

        #endregion

        #region Eventizers
        private void ApplyCommandExecute()
        {
            // Handlers run before the item flags are cleared, so they can still see which items
            // are marked as changed.
            var handler = this.Applied;

            if (handler != null)
                handler(this, EventArgs.Empty);

            foreach (var item in Settings)
            {
                item.IsChanged = false;
            }
        }

        private void FinishCommandExecute()
        {
            this.OnCompleted(true);
        }
        private void CancelCommandExecute()
        {
            // Completed(false) is raised first, and the changed flags are reset afterwards.
            OnCompleted(false);

            IsChanged = false;

            foreach (var item in Settings)
            {
                item.IsChanged = false;
            }
        }
        #endregion

        #region Implementation

        public void SetSettings(IList<SettingInfoParams> infos)
        {
            lock (_locker)
            {
                var settingsViews = new List<SettingInfoViewModel>();
                // A null list is treated as empty, and null entries are skipped.
                foreach (SettingInfoParams info in infos ?? new SettingInfoParams[0])
                {
                    if (info == null) continue;

                    var settingsView = new SettingInfoViewModel(info.SettingViewInfo);
                    settingsViews.Add(settingsView);
                    settingsView.PropertyChanged += SettingsView_PropertyChanged;
                }

                // Higher DisplayIndex comes first; for example, items with indexes 1, 5 and 3 end
                // up ordered 5, 3, 1.
                settingsViews = settingsViews.OrderByDescending(x => x.DisplayIndex).ToList();

                this.Settings = new ObservableCollection<SettingInfoViewModel>(settingsViews);
                RaisePropertyChanged("Settings");
                // Commands are refreshed because their CanExecute checks read the newly assigned
                // list.
                InvalidateCommands();
            }
        }


        private void InvalidateCommands()
        {
            CancelCommand.RaiseCanExecuteChanged();
            FinishCommand.RaiseCanExecuteChanged();
            ApplyCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Dialog

        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// The nullable result is true when OK finishes the dialog and false when it is cancelled.
        /// </summary>
        private void OnCompleted(bool? arg)
        {
            var handler = this.Completed;

            if (handler != null)
                handler(this, new DialogResultEventArgs(arg));
        }


        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        #endregion

        private bool ApplyCommandCanExecute()
        {
            // On an empty list Any is false, so Apply stays disabled until at least one item
            // reports a change.
            return !IsBusy && Settings.Any(x => x.IsChanged) && Settings.All(x => x.IsValid);
        }

        private bool FinishCommandCanExecute()
        {
            // All is true on an empty list, so OK is enabled whenever the dialog is not busy.
            return !IsBusy && Settings.All(x => x.IsValid);
        }

        private bool CancelCommandCanExecute()
        {
            return !IsBusy;
        }

        #region Proxii

        /// <summary>
        /// Each flag is recomputed across the whole list rather than taken from the sender.
        /// IsChanged and IsBusy are true if any item has them, and IsValid needs every item to be
        /// valid. The commands are refreshed for every property name, not just these three.
        /// </summary>
        private void SettingsView_PropertyChanged(object s, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChanged")
            {
                this.IsChanged = this.Settings.Any(item => item.IsChanged);
            }
            if (e.PropertyName == "IsBusy")
            {
                this.IsBusy = this.Settings.Any(item => item.IsBusy);
            }
            if (e.PropertyName == "IsValid")
            {
                this.IsValid = this.Settings.All(item => item.IsValid);
            }
            InvalidateCommands();
        }

        #endregion
    }
}
