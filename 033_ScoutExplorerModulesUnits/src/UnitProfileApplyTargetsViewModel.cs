/*
 * Dialog view model for choosing the target units a profile is applied to. It holds the checkable
 * tree and the currently selected nodes. Each assignment to SelectedTargets recomputes the target
 * count, and that count drives both the count text and whether OK is enabled. OK asks a yes/no
 * confirmation, and Completed is raised with true only if the answer is yes. Cancel raises
 * Completed with false right away. Callers read GetSelectedTargets to get the chosen units.
 */
namespace Scout.Explorer.Modules.Units
{
    using System;

    using Scout.Explorer.Modules.Units.Filtration;
    using Scout.Explorer.Modules.Units.Properties;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Infrastructure.Client.Dialog.Message;
    using Scout.Plugins.Core;
    using Scout.Plugins.Core.Client.Units;

    public class UnitProfileApplyTargetsViewModel : ViewModelBase, IDialog
    {
        private string _filterText;

        private int _targetsCount;

        private CheckableTreeItem[] _targetTreeViewModel;

        private CheckableTreeItem[] _selectedTargets;

        /// <summary>
        /// The constructor sets this to true again, and nothing in this class sets it to false.
        /// </summary>
        private bool _isMultiselect = true;

        public UnitProfileApplyTargetsViewModel(CheckableTreeItem[] allUnits, CheckableTreeItem[] selectedUnits)
            : base()
        {
            // The commands must exist before SelectedTargets is assigned below, because its setter
            // calls OkCommand.RaiseCanExecuteChanged.
            this.OkCommand = new DelegateCommand(this.OnOk, this.CanOk);
            this.CancelCommand = new DelegateCommand(this.OnCancel);
            var buttons = new[] { DialogButton.CreateOkButton(this.OkCommand, false), DialogButton.CreateCancelButton(this.CancelCommand, false) };
            this.FooterSettings = new DialogFooterSettings(buttons);

            this.IsMultiselect = true;
            // The tree is set before the selection, so the TargetTreeViewModel setter's
            // notification for SelectedTargets fires first, and the selection setter then runs the
            // count.
            this.TargetTreeViewModel = allUnits;
            this.SelectedTargets = selectedUnits;
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings => new DialogHeaderSettings(Resources.UnitProfileApplyTargetsViewModel_Header);

        public DialogFooterSettings FooterSettings { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        private void OnOk()
        {
            // The question text is singular when exactly one target is counted and the plural text
            // otherwise, including zero. The yes/no answer goes to OnReplicateChangingProfile.
            DialogHelper.ShowQuestion(
                this._targetsCount == 1
                    ? Resources.UnitProfileApplyTargetsViewModel_AreYouSureForOneQuestionText
                    : string.Format(
                        Resources.UnitProfileApplyTargetsViewModel_AreYouSureForSeveralQuestionText),
                this.OnReplicateChangingProfile,
                MessageButtons.YesNo,
                Resources.FilterApplyTargetsViewModel_FilterApplyQuestionTitle);
        }

        private bool CanOk()
        {
            // OK stays disabled until the selection yields at least one target.
            return this._targetsCount > 0;
        }

        private void OnCancel()
        {
            this.OnCompleted(false);
        }

        private void OnCompleted(bool? arg)
        {
            // If no handler is subscribed, nothing happens.
            this.Completed?.Invoke(this, new DialogResultEventArgs(arg));
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }

            set
            {
                this._filterText = value;
                this.RaisePropertyChanged(nameof(this.FilterText));
            }
        }

        public string TargetsCountText
        {
            get
            {
                // This renders as the label followed by the count, for example "label: 3".
                return string.Format(
                    "{0}: {1}",
                    Resources.UnitProfileApplyTargetsViewModel_TargetsCountText,
                    this._targetsCount);
            }
        }

        public CheckableTreeItem[] TargetTreeViewModel
        {
            get
            {
                return _targetTreeViewModel;
            }

            set
            {
                this._targetTreeViewModel = value;
                this.RaisePropertyChanged(nameof(this.TargetTreeViewModel));
                // Change is also announced for SelectedTargets here, even though its value does
                // not change.
                this.RaisePropertyChanged(nameof(this.SelectedTargets));
            }
        }

        public CheckableTreeItem[] SelectedTargets
        {
            get
            {
                return _selectedTargets;
            }

            set
            {
                this._selectedTargets = value;
                // The count is updated before the notifications, so bindings and CanOk read the
                // new value.
                this.UpdateTargetsCount();
                this.RaisePropertyChanged(nameof(this.SelectedTargets));
                this.RaisePropertyChanged(nameof(this.IsMultiselect));

                this.OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void UpdateTargetsCount()
        {
            var targets = FilterSettingsCheckableTreeHelper.GetTargets(this.SelectedTargets);

            // A null result from the helper counts as zero targets.
            _targetsCount = targets == null ? 0 : targets.Length;
            this.RaisePropertyChanged(nameof(this.TargetsCountText));
        }

        public bool IsMultiselect
        {
            get
            {
                return _isMultiselect;
            }

            set
            {
                this._isMultiselect = value;
                this.RaisePropertyChanged(nameof(this.IsMultiselect));
            }
        }

        public UnitViewModel[] GetSelectedTargets()
        {
            // The units are computed again from the current selection on each call, not cached.
            return FilterSettingsCheckableTreeHelper.GetTargets(this.SelectedTargets);
        }

        private void OnReplicateChangingProfile(bool? answer)
        {
            // A No answer or no answer at all leaves the dialog open, and Completed is not raised.
            if (answer.HasValue && answer.Value)
            {
                this.OnCompleted(true);
            }
        }
    }
}
