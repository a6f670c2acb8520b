/*
 * Combines a scope hierarchy view model with a tabs view model for the current scope, tied
 * together by one ScopeContext that is also registered with ManagerContextModel. A company picked
 * in the scopes view model is passed to the context, and the context's scope changes are forwarded
 * to the tabs. The tabs pull scopes, positions and unit types through delegates, so they always
 * see the current values. Busy changes from either child re-raise IsBusy and BusyTitle.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Client.Manager.ScopeTabs;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Scopes;
using ScopeContexts;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// main view model: scope hierarchy and the tabs of the current scope
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private readonly ScopesViewModel _scopesViewModel;
        private readonly ScopeTabsViewModel _scopeTabsViewModel;
        public override bool IsBusy { get { return _scopesViewModel.BusyState.IsBusy || _scopeTabsViewModel.BusyState.IsBusy; } }
        /// <summary>
        /// The scopes view model's title wins when both children are busy; null when neither is
        /// busy.
        /// </summary>
        public string BusyTitle
        {
            get
            {
                var scopesState = _scopesViewModel.BusyState;
                if (scopesState.IsBusy)
                    return scopesState.BusyTitle;
                var tabsState = _scopeTabsViewModel.BusyState;
                if (tabsState.IsBusy)
                    return tabsState.BusyTitle;
                return null;
            }
        }
        readonly ScopeContext _scopeContext;

        public MainViewModel(CoreScopeContext coreContext, IScopeTabRepository scopeTabRepository)
        {
            if (scopeTabRepository == null) throw new ArgumentNullException("scopeTabRepository");
            // Lets GetUnitTypes return an empty array rather than null until Init supplies the
            // real list.
            _unitTypes = new UnitTypeDto[]{}; //initialize

            _scopesViewModel = new ScopesViewModel(coreContext, SelectCompanyAction)
                { IsBusy = true };
            _scopeContext = new ScopeContext(null);
            // Registered before the tabs view model is built, so the tabs get the same context's
            // CurrentScopeInfo.
            ManagerContextModel.Instance.SetScopeContext(_scopeContext);
            // Passing delegates instead of arrays means later changes, such as Init replacing
            // _unitTypes, reach the tabs without re-wiring.
            _scopeTabsViewModel = new ScopeTabsViewModel(scopeTabRepository,
                _scopeContext.CurrentScopeInfo,
                GetScopesInHierarchy, GetPositions, GetUnitTypes);

            _scopeContext.CurrentScopeChanged += CurrentScopeChanged;

            _scopeTabsViewModel.BusyChanged += ForwardBusyChanged;
            _scopesViewModel.BusyChanged += ForwardBusyChanged;
        }

        /// <summary>
        /// Sender and status are ignored; both derived properties are recomputed from the two
        /// children on each notification.
        /// </summary>
        private void ForwardBusyChanged(object sender, ScopeTabBusyState newStatus)
        {
            RaisePropertyChanged("IsBusy");
            RaisePropertyChanged("BusyTitle");
        }

        private ScopeDto[] GetScopesInHierarchy()
        {
            return _scopesViewModel.Scopes;
        }

        private PositionDto[] GetPositions()
        {
            return _scopesViewModel.Positions;
        }

        private UnitTypeDto[] GetUnitTypes()
        {
            return _unitTypes;
        }

        /// <summary>
        /// Errors from the company switch are logged and swallowed, so they do not reach the scopes
        /// view model that invoked this callback.
        /// </summary>
        private void SelectCompanyAction(CompanyItemViewModel obj)
        {
            try
            {
                _scopeContext.ChangeCompany(obj);
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.Error(ex);
            }
        }

        private void CurrentScopeChanged(object sender, IScopeInfo newScope)
        {
            _scopeTabsViewModel.OnScopeChanged(newScope);
        }

        private UnitTypeDto[] _unitTypes;
        /// <summary>
        /// sets the unit types, headed by an empty entry
        /// </summary>
        public void Init(UnitTypeDto[] unitTypes)
        {
            // Example: Init with two unit types yields three entries, the first a placeholder with
            // UnitTypeId -1. Passing null makes AddRange throw.
            var unitTypeList = new System.Collections.Generic.List<UnitTypeDto>
            {
                new UnitTypeDto()
                {
                    Description = Properties.Resources.UnitsViewModel_EmptyUnitTypeName,
                    UnitTypeId = -1
                }
            };
            unitTypeList.AddRange(unitTypes);
            _unitTypes = unitTypeList.ToArray();
        }

        public ScopesViewModel ScopesViewModel { get { return _scopesViewModel; } }
        public ScopeTabsViewModel ScopeTabsViewModel { get { return _scopeTabsViewModel; } }

        public bool IsConnected
        {
            get { return _scopesViewModel.IsConnected; }
            set
            {
                // OnConnectedChanged runs only on a real change, but PropertyChanged is raised on
                // every set.
                var oldVal = _scopesViewModel.IsConnected;
                _scopesViewModel.IsConnected = value;
                if (oldVal != value)
                    _scopeTabsViewModel.OnConnectedChanged(value);
                RaisePropertyChanged("IsConnected");
            }
        }

        /// <summary>
        /// Only the scopes view model is refreshed; the tabs update through the scope-change event.
        /// </summary>
        public void Refresh()
        {
            _scopesViewModel.Refresh();
        }
    }
}
