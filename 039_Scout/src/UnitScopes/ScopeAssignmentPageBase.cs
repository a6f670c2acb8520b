using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Client.Units;

namespace UnitScopes
{
    /// <summary>
    /// Finish page of the unit share and move wizards: applies the chosen scopes to each selected unit.
    /// </summary>
    internal class ScopeAssignmentPageBase : WizardPageViewModelBase
    {
        private readonly CancellationTokenSource _cancellationTokenSourcePrepair = new CancellationTokenSource();
        private string _header;
        private string _comment;
        private Visibility _retryButtonVisibility;

        public ScopeAssignmentPageBase(UnitScopeState state)
            : this()
        {
            State = state;
        }

        /// <summary>
        /// For pages that take their objects from another state (see GetObjectIds).
        /// </summary>
        protected ScopeAssignmentPageBase()
        {
            _header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            _comment = Resources.FinishPageViewModel_PrepairingComment;
            _retryButtonVisibility = Visibility.Hidden;
            // Retry repeats the whole run for every selected object, as in the terminals wizard.
            RetryCommand = new DelegateCommand(InitPage, () => true);
        }

        protected UnitScopeState State { get; private set; }

        public string Header
        {
            get { return _header; }
            set
            {
                if (_header == value)
                    return;
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment == value)
                    return;
                _comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        public Visibility RetryButtonVisibility
        {
            get { return _retryButtonVisibility; }
            set
            {
                if (_retryButtonVisibility == value)
                    return;
                _retryButtonVisibility = value;
                RaisePropertyChanged("RetryButtonVisibility");
            }
        }

        public DelegateCommand RetryCommand { get; private set; }

        public override sealed void OnInit()
        {
            IsValid = false;
            InitPage();
        }

        public override bool ApplyPageChanges()
        {
            return IsValid;
        }

        public override void Cancel()
        {
            _cancellationTokenSourcePrepair.Cancel();
        }

        private void InitPage()
        {
            IsBusy = true;
            RetryButtonVisibility = Visibility.Hidden;
            Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, 0);
            Comment = Resources.FinishPageViewModel_PrepairingComment;
            Task.Factory.StartNew(Save, _cancellationTokenSourcePrepair.Token);
        }

        private void Save()
        {
            try
            {
                var ids = GetObjectIds();
                var current = 0;
                // A failure stops the loop; the objects handled before it keep their assignment.
                foreach (int id in ids)
                {
                    SaveInternal(id);
                    current++;
                    Header = string.Format(Resources.FinishPageViewModel_SavingHeaderFormat, current * 100 / ids.Count);
                }
                IsValid = true;
                Header = Resources.FinishPageViewModel_SuccessHeader;
                Comment = Resources.FinishPageViewModel_SuccessComment;
            }
            catch (ScoutException err)
            {
                IsValid = false;
                RetryButtonVisibility = Visibility.Visible;
                Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
                Comment = Resources.FinishPageViewModel_PrepairingErrorComment;
                LogManager.ExceptionLog.ErrorException(err);
            }
            catch (Exception err)
            {
                IsValid = false;
                RetryButtonVisibility = Visibility.Collapsed;
                Header = Resources.FinishPageViewModel_PrepairingErrorHeader;
                Comment = Resources.FinishPageViewModel_ErrorComment;
                LogManager.ExceptionLog.ErrorException(err);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The objects the page saves, one by one.
        /// </summary>
        protected virtual HashSet<int> GetObjectIds()
        {
            return State.SelectedUnitIds;
        }

        /// <summary>
        /// Applies the chosen scope sets to one unit; report templates override this.
        /// </summary>
        protected virtual void SaveInternal(int objectId)
        {
            UnitsModel.Instance.AssignScopes(new ObjectScopesAssignment(objectId,
                State.ScopesAssignment.AssignedScopeIds,
                State.ScopesAssignment.UnassignedScopeIds));
        }
    }
}
