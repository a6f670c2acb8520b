/*
 * Dialog view model that shows a checkable tree of units, counts the units resolved from the
 * current selection, and asks a yes/no confirmation before reporting success. Setting
 * SelectedTargets recomputes the count through FilterSettingsCheckableTreeHelper.GetTargets,
 * refreshes the count text and re-evaluates whether OK is enabled. OK shows a question and raises
 * Completed with true only on a yes answer, while Cancel raises it with false. The constructor
 * creates OkCommand before assigning SelectedTargets, because that setter calls
 * OkCommand.RaiseCanExecuteChanged.
 */
using System;

using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Plugins.Core.Client.Units;


namespace Scout.Explorer.Modules.Units.Filtration
{
    public class FilterApplyTargetsViewModel : ViewModelBase, IDialog
    {
        #region IDialog members

        public event EventHandler<DialogResultEventArgs> Completed;
        /// <summary>
        /// A new header object is built on every read from the resource string.
        /// </summary>
        public DialogHeaderSettings HeaderSettings { get { return new DialogHeaderSettings(Resources.FilterApplyTargetsViewModel_Header); } }
        public DialogFooterSettings FooterSettings { get; private set; }

        #endregion

        #region Fields

        private string _filterText;

        /// <summary>
        /// Number of units resolved from SelectedTargets; it drives TargetsCountText, the OK enable
        /// rule and the wording of the confirmation question.
        /// </summary>
        private int _targetsCount;

        private CheckableTreeItem[] _targetTreeViewModel;

        private CheckableTreeItem[] _selectedTargets;

        private bool _isMultiselect;

        #endregion

        #region Properties

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                RaisePropertyChanged("FilterText");
            }
        }

        public string TargetsCountText
        {
            // For example, with three resolved units this reads the resource label followed by ":
            // 3".
            get { return string.Format("{0}: {1}", Resources.FilterApplyTargetsViewModel_TargetsCountText, _targetsCount); }
        }

        public CheckableTreeItem[] TargetTreeViewModel
        {
            get { return _targetTreeViewModel; }
            set
            {
                _targetTreeViewModel = value;
                RaisePropertyChanged("TargetTreeViewModel");
                RaisePropertyChanged("TargetsCountText");
            }
        }

        public CheckableTreeItem[] SelectedTargets
        {
            get { return _selectedTargets; }
            set
            {
                _selectedTargets = value;

                // The count is updated before the notifications and the CanExecute refresh, so
                // bindings and CanOk read the new value.
                UpdateTargetsCount();

                RaisePropertyChanged("TargetsCountText");
                RaisePropertyChanged("CheckAll");
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        private void UpdateTargetsCount()
        {
            var targets = FilterSettingsCheckableTreeHelper.GetTargets(SelectedTargets);
            // A null result from the helper counts as an empty selection, which leaves OK
            // disabled.
            _targetsCount = (targets == null) ? 0 : targets.Length;
            RaisePropertyChanged("TargetsCountText");
        }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }
        
        public bool IsMultiselect
        {
            get { return _isMultiselect; }
            set
            {
                _isMultiselect = value;
                RaisePropertyChanged("IsMultiselect");
            }
        }

        #endregion

        

        public FilterApplyTargetsViewModel(CheckableTreeItem[] allUnits, CheckableTreeItem[] selectedUnits)
        {
            // selection parameters
            IsMultiselect = true;

            // dialog command definitions
            OkCommand = new DelegateCommand(OnOk, CanOk);
            CancelCommand = new DelegateCommand(OnCancel);

            // define a dialog footer
            FooterSettings = new DialogFooterSettings(new[]
                {
                    DialogButton.CreateOkButton(OkCommand, false),
                    DialogButton.CreateCancelButton(CancelCommand, false)
                });

               
            // fill controls 
            IsMultiselect = true;
            TargetTreeViewModel = allUnits;
            // Assigned last, once OkCommand exists, since the setter refreshes the command's
            // CanExecute state.
            SelectedTargets = selectedUnits;
               
        }

        #region Commands

        private void OnOk()
        {
            DialogHelper.ShowQuestion(
                _targetsCount == 1 ? Resources.FilterApplyTargetsViewModel_AreYouShurForOne : string.Format(Resources.FilterApplyTargetsViewModel_AreYouShureForSeveral, _targetsCount),
                answer =>
                {
                    // A null or false answer raises nothing, so the dialog stays open.
                    if (answer.HasValue && answer.Value) OnCompleted(true);
                }, MessageButtons.YesNo, Resources.FilterApplyTargetsViewModel_FilterApplyQuestionTitle);
        }

        private bool CanOk()
        {
            // OK is enabled only while at least one unit resolves from the selection.
            return _targetsCount > 0;
        }

        private void OnCancel()
        {
            OnCompleted(false);
        }
        #endregion

        #region Private methods

        private void OnCompleted(bool? arg)
        {
            // Copying the handler to a local avoids a null invocation if the last subscriber
            // detaches between the check and the call.
            var handler = Completed;
            if (handler != null) handler(this, new DialogResultEventArgs(arg));
        }

        #endregion

        #region Method

        public UnitViewModel[] GetSelectedTargets()
        {
            // Resolves the units again from the current SelectedTargets on each call, so it can
            // return null when the helper does.
            return FilterSettingsCheckableTreeHelper.GetTargets(SelectedTargets);
        }

        #endregion

      

    }
}
