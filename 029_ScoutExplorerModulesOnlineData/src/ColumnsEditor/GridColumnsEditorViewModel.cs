/*
 * View model for a settings dialog that edits a list of setting entries. AddSettings wraps each
 * SettingViewInfo in a SettingInfoViewModel, keeps Settings ordered by DisplayIndex, and listens
 * to the entry so its IsChanged and IsValid flow up to this model and the command states are
 * re-evaluated. Apply raises Applied and leaves the dialog open, while OK and Cancel end it by
 * raising Completed with true or false. Apply is available only when some entry changed and every
 * entry is valid; OK needs only every entry to be valid.
 */
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor
{
    /// <summary>
    /// Grid columns editor view model.
    /// </summary>
    public sealed class GridColumnsEditorViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Serializes AddSettings so that its copy, clear and refill of Settings runs as one step.
        /// </summary>
        readonly object _locker;

        /// <summary>
        /// Gets collection of Settings.
        /// </summary>
        public ObservableCollection<SettingInfoViewModel> Settings { get; set; }

        /// <summary>
        /// Backing field for the selected setting.
        /// </summary>
        private SettingInfoViewModel _selectedSetting;

        /// <summary>
        /// Gets or sets selected setting
        /// </summary>
        public SettingInfoViewModel SelectedSetting
        {
            get
            {
                return _selectedSetting;
            }
            set
            {
                _selectedSetting = value;
                RaisePropertyChanged("SelectedSetting");
            }
        }

        #region Commands

        private DelegateCommand _applyCommand;
        private DelegateCommand _finishCommand;
        private DelegateCommand _cancelCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnsEditorViewModel" /> class.         
        /// </summary>
        public GridColumnsEditorViewModel()
        {
            _locker = new object();
            Settings = new ObservableCollection<SettingInfoViewModel>();
            // Must run before the button array below, because the command properties return these
            // fields and would otherwise hand null commands to the buttons.
            InitCommands();

            DialogButton[] dialogButtons = new[]
            {
                DialogButton.CreateOkButton(FinishCommand, true),
                DialogButton.CreateCancelButton(CancelCommand, true),
                DialogButton.CreateApplyButton(ApplyCommand, true)
            };

            FooterSettings = new DialogFooterSettings(dialogButtons);
            HeaderSettings = new DialogHeaderSettings(Resources.OnlineDataSettings_Command);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Add setings in the collection.
        /// </summary>
        public void AddSettings(SettingViewInfo info)
        {
            #region thread-safe

            lock (_locker)
            {

                // A null info is ignored and no entry is added.
                if (info == null)
                {
                    return;
                }
                var settingInfoViewModel = new SettingInfoViewModel(info);

                // Appends to a copy and sorts it, then refills Settings so it stays ordered. For
                // example, entries with DisplayIndex 0 and 2 plus a new 1 give 0, 1, 2. OrderBy is
                // stable, so equal indexes keep their insertion order.
                var settings = Settings.ToList();

                settings.Add(settingInfoViewModel);
                var sortSettings = settings.OrderBy(x => x.DisplayIndex).ToList();
                Settings.Clear();
                sortSettings.ForEach(Settings.Add);

                // The model's IsChanged and IsValid take the value of whichever entry raised the
                // event last, not a combination over all entries. CanApplyExecute and
                // CanFinishCommandExecute recompute over every entry.
                settingInfoViewModel.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsChanged")
                    {
                        IsChanged = settingInfoViewModel.IsChanged;
                    }
                    if (e.PropertyName == "IsValid")
                    {
                        IsValid = settingInfoViewModel.IsValid;
                        _finishCommand.RaiseCanExecuteChanged();
                    }
                    // Apply depends on both IsChanged and IsValid, so it is re-evaluated on any
                    // property change of the entry.
                    _applyCommand.RaiseCanExecuteChanged();
                };
            }
            #endregion

        }
        #endregion

        #region Commands
        private void InitCommands()
        {
            _applyCommand = new DelegateCommand(ApplyCommandExecute, CanApplyExecute);
            _finishCommand = new DelegateCommand(FinishCommandExecute, CanFinishCommandExecute);
            _cancelCommand = new DelegateCommand(CancelCommandExecute);
        }

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public ICommand ApplyCommand => _applyCommand;

        /// <summary>
        /// Gets the FinishCommand.
        /// </summary>        
        public ICommand FinishCommand => _finishCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>        
        public DelegateCommand CancelCommand => _cancelCommand;

        /// <summary>
        /// Occurs when ApplyCommand is executed.
        /// </summary>
        public event EventHandler Applied;

        private void ApplyCommandExecute()
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate.
            var applied = Applied;
            applied?.Invoke(this, EventArgs.Empty);
        }

        private void FinishCommandExecute()
        {
            OnCompleted(true);
        }

        private void CancelCommandExecute()
        {
            // Completed is raised before the change flags are cleared, so its handlers still see
            // IsChanged as set.
            OnCompleted(false);
            IsChanged = false;
            foreach (SettingInfoViewModel settingInfoViewModel in Settings)
            {
                settingInfoViewModel.IsChanged = false;
            }
        }

        private bool CanApplyExecute()
        {
            // For example, two entries where one is changed and both are valid give true. With no
            // changed entries the result is false whatever their validity.
            if (Settings.Any(x => x.IsChanged))
            {
                return Settings.All(x => x.IsValid);
            }
            return false;
        }

        private bool CanFinishCommandExecute()
        {
            // All returns true for an empty Settings, so OK is available before any entry is
            // added.
            return Settings.All(x => x.IsValid);
        }
        #endregion

        #region IDialog

        /// <summary>
        /// Occurs when dialog is completed.
        /// </summary>        
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Receives true from OK and false from Cancel, and passes it in DialogResultEventArgs.
        /// </summary>
        private void OnCompleted(bool? arg)
        {
            var completed = Completed;
            completed?.Invoke(this, new DialogResultEventArgs(arg));
        }
        /// <summary>
        /// Gets the dialog header settings.
        /// </summary>
        public DialogHeaderSettings HeaderSettings
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the dialog footer settings.
        /// </summary>        
        public DialogFooterSettings FooterSettings
        {
            get;
            private set;
        }
        #endregion

    }
}
