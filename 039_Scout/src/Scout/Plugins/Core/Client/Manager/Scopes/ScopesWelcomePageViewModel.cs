using System;
using System.Threading.Tasks;
using System.Windows;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using ScopeCollections;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    /// <summary>
    /// Welcome page of the share, move and assign wizards: builds the scope tree that the wizard's
    /// scopes page offers from the scopes its state holds.
    /// </summary>
    internal abstract class ScopesWelcomePageViewModel : WizardPageViewModelBase
    {
        private string _header;
        private string _comment;
        private Visibility _retryButtonVisibility;

        protected ScopesWelcomePageViewModel()
        {
            _header = Resources.WelcomePageViewModel_PrepairingHeader;
            _comment = Resources.WelcomePageViewModel_PrepairingComment;
            _retryButtonVisibility = Visibility.Hidden;
            RetryCommand = new DelegateCommand(Prepare);
        }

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

        public override void OnInit()
        {
            // The next page is reachable only once the scope tree is built.
            IsValid = false;
            Prepare();
        }

        public override bool ApplyPageChanges()
        {
            return IsValid;
        }

        protected abstract ScopeDto[] GetAvailableScopes();

        protected abstract void SetScopes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopes);

        private void Prepare()
        {
            IsBusy = true;
            RetryButtonVisibility = Visibility.Hidden;
            Header = Resources.WelcomePageViewModel_PrepairingHeader;
            Comment = Resources.WelcomePageViewModel_PrepairingComment;
            // Nothing is ticked at the start: the scopes page reads what is already assigned.
            Task.Factory.StartNew(() => ScopesHelper.BuildCheckOnlyScopeLookup(GetAvailableScopes(), new int[0]))
                .ContinueWith(task =>
                {
                    Action done = () =>
                    {
                        IsBusy = false;
                        if (task.IsFaulted)
                        {
                            LogManager.ExceptionLog.Error(task.Exception);
                            Header = Resources.WelcomePageViewModel_PrepairingErrorHeader;
                            Comment = Resources.WelcomePageViewModel_PrepairingErrorComment;
                            RetryButtonVisibility = Visibility.Visible;
                            return;
                        }
                        SetScopes(task.Result);
                        Header = Resources.WelcomePageViewModel_PrepairedHeader;
                        Comment = Resources.WelcomePageViewModel_PrepairedComment;
                        IsValid = true;
                    };
                    done.BeginInvokeInUiThread();
                });
        }
    }
}
