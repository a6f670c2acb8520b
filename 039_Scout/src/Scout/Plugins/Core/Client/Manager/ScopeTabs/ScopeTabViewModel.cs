/*
 * Wraps one scope tab's view and view model for the tab host. The constructor checks the view
 * model once for optional features: search, async search, connection and busy state. The
 * SupportsSearch, UsesConnection and CanBeBusy flags report which checks succeeded. Later calls go
 * to the matching interface, or return a neutral result when that feature is absent. Busy
 * notifications from the inner view model are raised again with this wrapper as sender.
 * IsRefreshed is cleared on each scope change and set by Refresh.
 */
using System;
using System.Windows;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.Scopes.Features;

namespace Scout.Plugins.Core.Client.Manager.ScopeTabs
{
    public class ScopeTabViewModel : Infrastructure.Client.ViewModelBase
    {
        private readonly IScopeTabSupportsSearch _scopeTabSupportsSearch;
        private readonly IScopeTabSupportsSearchAsync _scopeTabSupportsSearchAsync;
        private readonly IScopeTabUsesConnection _scopeTabUsesConnection;
        private readonly IScopeTabCanBeBusy _scopeTabCanBeBusy;

        private readonly FrameworkElement _view;
        private readonly IScopeTabViewModel _viewModel;
        private readonly string _headerText;

        public ScopeTabViewModel(FrameworkElement view, IScopeTabViewModel viewModel, string headerText, ScopeTabButtonViewModel[] scopeTabButtons)
        {
            _view = view;
            _viewModel = viewModel;
            // The view binds directly to the inner view model, not to this wrapper.
            _view.DataContext = viewModel;
            _headerText = headerText;

            // Each cast yields null when the view model lacks that feature, and every null check
            // and capability flag below depends on that.
            _scopeTabSupportsSearch = viewModel as IScopeTabSupportsSearch;
            _scopeTabSupportsSearchAsync = viewModel as IScopeTabSupportsSearchAsync;
            _scopeTabUsesConnection = viewModel as IScopeTabUsesConnection;
            _scopeTabCanBeBusy = viewModel as IScopeTabCanBeBusy;
            if (_scopeTabCanBeBusy != null)
            {
                // Busy changes from the inner view model are forwarded through BusyChanged with
                // this wrapper as sender.
                _scopeTabCanBeBusy.BusyChanged += HandleBusyChanged;
            }

            // A null button array gives an empty collection, so Buttons is never null after
            // construction.
            Buttons = new System.Collections.ObjectModel.ObservableCollection<ScopeTabButtonViewModel>(scopeTabButtons ?? new ScopeTabButtonViewModel[0]);
        }

        public string HeaderText { get { return _headerText; } }

        public FrameworkElement View { get { return _view; } }

        public IScopeTabViewModel ViewModel { get { return _viewModel; } }

        public System.Collections.ObjectModel.ObservableCollection<ScopeTabButtonViewModel> Buttons { get; private set; }

        public bool SupportsSearch { get { return _scopeTabSupportsSearch != null; } }

        public bool UsesConnection { get { return _scopeTabUsesConnection != null; } }

        public bool CanBeBusy { get { return _scopeTabCanBeBusy != null; } }

        #region FullTextSearch

        private string _fullTextSearch;

        public string FullTextSearch
        {
            get { return _fullTextSearch; }
            set
            {
                // Without search support the value is dropped, and neither a property change nor
                // FullTextSearchCompleted is raised.
                if (_scopeTabSupportsSearch == null)
                { return; }
                _fullTextSearch = value;
                RaisePropertyChanged("FullTextSearch");
                // The async path still needs IScopeTabSupportsSearch, because the check above
                // returns early without it. When both interfaces are present, the async one wins.
                if (_scopeTabSupportsSearchAsync != null)
                {
                    // Completion is raised on the UI thread after the task finishes, so the setter
                    // returns before the search ends.
                    _scopeTabSupportsSearchAsync.SetFullTextSearchAsync(value)
                        .ContinueWithUi(() =>
                        {
                            if (FullTextSearchCompleted != null)
                            { FullTextSearchCompleted(this, EventArgs.Empty); }
                        });
                }
                else
                {
                    // The synchronous path raises completion right after the call returns.
                    _scopeTabSupportsSearch.SetFullTextSearch(value);
                    if (FullTextSearchCompleted != null)
                    { FullTextSearchCompleted(this, EventArgs.Empty); }
                }
            }
        }

        public event EventHandler FullTextSearchCompleted;

        public string SearchPlaceholderText
        {
            get
            {
                if (_scopeTabSupportsSearch == null)
                { return null; }
                return _scopeTabSupportsSearch.SearchPlaceholderText;
            }
        }

        #endregion

        #region Progress

        public ScopeTabBusyState BusyState
        {
            get
            {
                // A tab that cannot be busy gets a fresh not-busy state with a null second
                // argument, never a null state.
                if (_scopeTabCanBeBusy == null)
                { return new ScopeTabBusyState(false, null); }
                return _scopeTabCanBeBusy.BusyState;
            }
        }

        public event EventHandler<ScopeTabBusyState> BusyChanged;

        #endregion

        /// <summary>
        /// Cleared by each non-null scope change and set again by Refresh.
        /// </summary>
        public bool IsRefreshed { get; private set; }

        public void OnContextChanged(IScopeInfo scopeInfo)
        {
            // A null scope is ignored, leaving the current scope and IsRefreshed unchanged.
            if (scopeInfo == null)
            { return; }
            ViewModel.SetCurrentScope(scopeInfo);
            IsRefreshed = false;
        }

        public void Refresh()
        {
            // This is set before the inner refresh, so it stays true even if ViewModel.Refresh
            // throws.
            IsRefreshed = true;
            ViewModel.Refresh();
        }

        public void OnConnectionChanged(bool isConnected)
        {
            // Tabs without connection support ignore connection changes.
            if (_scopeTabUsesConnection != null)
            { _scopeTabUsesConnection.OnConnectionChanged(isConnected); }
        }

        #region Helpers

        private void OnBusyChanged(ScopeTabBusyState scopeTabBusyState)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null invocation.
            var handler = BusyChanged;
            if (handler != null)
            { handler(this, scopeTabBusyState); }
        }

        private void HandleBusyChanged(object sender, ScopeTabBusyState scopeTabBusyState)
        {
            OnBusyChanged(scopeTabBusyState);
        }

        #endregion
    }
}
