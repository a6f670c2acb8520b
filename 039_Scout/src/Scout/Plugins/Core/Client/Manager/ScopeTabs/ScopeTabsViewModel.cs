/*
 * Keeps the scope tab strip: tab registrations from a repository become tab view models, held both
 * in a dictionary keyed by tab Id and in the observable Tabs list that the view binds to.
 * Registration and unregistration events are marshalled to the UI thread, and the Id check there
 * stops duplicates. Scope and connection changes are pushed to every tab. Busy and
 * search-completed notifications are gathered from the tabs and raised again from this object.
 * Everything search-related follows SelectedTab, whose setter moves the search subscription and
 * raises change notices for the dependent properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Units;


namespace Scout.Plugins.Core.Client.Manager.ScopeTabs
{
	public class ScopeTabsViewModel : ViewModelBase
	{
		private readonly IScopeTabRepository scopeTabRepository;
		private readonly ScopeTabContext tabContext;
		/// <summary>
		/// Holds the same view models as Tabs, keyed by ScopeTabInfo.Id. It is the only guard
		/// against adding a second tab for an Id that already has one.
		/// </summary>
		private readonly Dictionary<Guid, ScopeTabViewModel> tabViewModels = new Dictionary<Guid, ScopeTabViewModel>();

		/// <summary>
		/// Last scope seen; tabs registered later are given it through OnContextChanged, so they
		/// start in the current scope.
		/// </summary>
		private IScopeInfo scopeInfo;
		private ObservableCollection<ScopeTabViewModel> tabs;
		/// <summary>
		/// Backing delegate for BusyChanged; changed only by the compare-and-swap accessors below.
		/// </summary>
		private EventHandler<ScopeTabBusyState> busyChanged;
		private ScopeTabViewModel selectedTab;
		private bool isConnected;

		public ScopeTabsViewModel(IScopeTabRepository scopeTabRepository, IScopeInfo scopeInfo, Func<ScopeDto[]> getScopes, Func<PositionDto[]> getPositions, Func<UnitTypeDto[]> getUnitTypes)
		{
			if (scopeTabRepository == null)
				throw new ArgumentNullException("scopeTabRepository");
			if (getScopes == null)
				throw new ArgumentNullException("getScopes");
			if (getUnitTypes == null)
				throw new ArgumentNullException("getUnitTypes");

			this.scopeInfo = scopeInfo;

			tabContext = new ScopeTabContext(getScopes, getPositions, getUnitTypes);

			this.scopeTabRepository = new ScopeTabRepository();

			// A null result from the repository is treated as no tabs.
			var all = scopeTabRepository.GetAllTabs() ?? new ScopeTabInfo[0];

			// Handlers queue their work on the UI thread, so a registration that arrives while the
			// initial list is being built runs later and is skipped if its Id is already present.
			scopeTabRepository.TabRegistered += this.ScopeTabRegistered;
			scopeTabRepository.TabUnregistered += this.ScopeTabUnregistered;

			var tabs = new List<ScopeTabViewModel>(all.Length);
			ScopeTabViewModel selectedTab = null;
			foreach (var scopeTabInfo in all)
			{
				var tab = CreateTabViewModel(scopeTabInfo, tabContext);
				if (tab != null)
				{
					// When GetAllTabs repeats an Id, the first info that yields a view model wins.
					// For example, two infos with Id A give one tab.
					if (!tabViewModels.ContainsKey(scopeTabInfo.Id))
					{
						tabViewModels[scopeTabInfo.Id] = tab;
						tabs.Add(tab);
						tab.BusyChanged += ScopeTabViewModelBusyChanged;
						// The first valid tab is picked; assigning SelectedTab below refreshes it
						// and hooks its search event.
						if (selectedTab == null)
							selectedTab = tab;
					}
				}
			}

			this.Tabs = new ObservableCollection<ScopeTabViewModel>(tabs);
			this.SelectedTab = selectedTab;
		}

		/// <summary>
		/// Each tab's failure is logged and swallowed, so one faulty tab does not stop the others
		/// from getting the new scope. Only the selected tab is then refreshed.
		/// </summary>
		public void OnScopeChanged(IScopeInfo scopeInfo)
		{
			this.scopeInfo = scopeInfo;

			foreach (var tab in this.Tabs)
			{
				try
				{
					tab.OnContextChanged(scopeInfo);
				}
				catch (Exception exc)
				{
					LogManager.ExceptionLog.Error(exc);
				}
			}

			//Refresh current tab
			var selectedTab = this.SelectedTab;

			try
			{
				if (selectedTab != null)
					selectedTab.Refresh();
			}
			catch (Exception exc)
			{
				LogManager.ExceptionLog.Error(exc);
			}
		}

		#region Tabs / BusyState

		public ObservableCollection<ScopeTabViewModel> Tabs
		{
			get { return tabs; }
			private set { tabs = value; }
		}
		/// <summary>
		/// Removes the dictionary entry and unhooks BusyChanged on the UI thread; removal from Tabs
		/// is queued as a further UI-thread call.
		/// </summary>
		private void ScopeTabUnregistered(object sender, ScopeTabInfo scopeTabInfo)
		{
			if (scopeTabInfo == null)
				return;
			ThreadExtensions.BeginInvokeInUiThread(() =>
			{
				ScopeTabViewModel tabViewModel;
				if (tabViewModels.TryGetValue(scopeTabInfo.Id, out tabViewModel))
					if (tabViewModels.Remove(scopeTabInfo.Id))
					{
						tabViewModel.BusyChanged -= this.ScopeTabViewModelBusyChanged;
						ThreadExtensions.BeginInvokeInUiThread(() => Tabs.Remove(tabViewModel));
					}
			});
		}

		/// <summary>
		/// A new tab gets the current scope at once. It is auto-selected only when it becomes the
		/// only tab.
		/// </summary>
		private void ScopeTabRegistered(object sender, ScopeTabInfo scopeTabInfo)
		{
			if (scopeTabInfo == null)
				return;

			ThreadExtensions.BeginInvokeInUiThread(() =>
			{
				var tabViewModel = CreateTabViewModel(scopeTabInfo, this.tabContext);
				if (tabViewModel == null)
					return;

				// If the viewmodel already exists, nevermind!
				if (!tabViewModels.ContainsKey(scopeTabInfo.Id))
				{
					tabViewModels[scopeTabInfo.Id] = tabViewModel;
					Tabs.Add(tabViewModel);
					tabViewModel.BusyChanged += this.ScopeTabViewModelBusyChanged;
					tabViewModel.OnContextChanged(this.scopeInfo);

					if (Tabs.Count == 1)
						this.SelectedTab = tabViewModel;
				}
			});
		}

		/// <summary>
		/// Returns null when there is no provider, when the descriptor lacks a view, header or view
		/// model, or when anything throws; exceptions are logged. Buttons with a null descriptor or
		/// no Command are dropped. For example, three descriptors, one null and one without a
		/// Command, give one button.
		/// </summary>
		private static ScopeTabViewModel CreateTabViewModel(ScopeTabInfo scopeTabInfo, IScopeTabContext context)
		{
			try
			{
				if (scopeTabInfo == null || scopeTabInfo.ScopeTabProvider == null)
					return null;

				var descriptor = scopeTabInfo.ScopeTabProvider.CreateDescriptor(context);
				if (descriptor == null || descriptor.View == null || descriptor.HeaderText == null || descriptor.ViewModel == null)
					return null;

				var buttonDescriptors = descriptor.Buttons ?? new ScopeTabButtonDescriptor[0];
				var buttons = new List<ScopeTabButtonViewModel>(buttonDescriptors.Length);
				foreach (var buttonDescriptor in buttonDescriptors)
				{
					if (buttonDescriptor == null || buttonDescriptor.Command == null)
						continue;

					var button = new ScopeTabButtonViewModel(buttonDescriptor.Command, buttonDescriptor.TooltipText, buttonDescriptor.Icon);
					buttons.Add(button);
				}

				return new ScopeTabViewModel(descriptor.View, descriptor.ViewModel, descriptor.HeaderText, buttons.ToArray());
			}
			catch (Exception exc)
			{
				LogManager.ExceptionLog.Error(exc);
			}
			return null;
		}

		public void OnConnectedChanged(bool isConnected)
		{
			this.IsConnected = isConnected;
		}

		/// <summary>
		/// Takes the BusyState of a tab that is busy, found by walking the dictionary. Yields the
		/// type's default when no tab is busy.
		/// </summary>
		public ScopeTabBusyState BusyState
		{
			get
			{
				return tabViewModels.Where(x => x.Value.BusyState.IsBusy).Select(x => x.Value.BusyState).FirstOrDefault();
			}
		}

		private void ScopeTabViewModelBusyChanged(object sender, ScopeTabBusyState busyChanged)
		{
			this.RaiseScopeTabsBusyChanged(busyChanged);
		}

		/// <summary>
		/// Forwards the tab's state to subscribers, then signals BusyState so bindings read the
		/// aggregate again.
		/// </summary>
		private void RaiseScopeTabsBusyChanged(ScopeTabBusyState e)
		{
			EventHandler<ScopeTabBusyState> handler = this.busyChanged;
			if (handler != null)
				handler(this, e);

			this.RaisePropertyChanged("BusyState");
		}

		/// <summary>
		/// Lock-free add: if another thread swapped the delegate between the read and
		/// CompareExchange, the loop retries with the newer value, so concurrent subscribers are
		/// not lost.
		/// </summary>
		public event EventHandler<ScopeTabBusyState> BusyChanged
		{
			add
			{
				EventHandler<ScopeTabBusyState> original, expected;
				EventHandler<ScopeTabBusyState> combined;

				original = this.busyChanged;
				do
				{
					expected = original;
					combined = ( EventHandler<ScopeTabBusyState> )Delegate.Combine(expected, value);
					original = System.Threading.Interlocked.CompareExchange(ref this.busyChanged, combined, expected);
				} while (original != expected);
			}
			remove
			{
				EventHandler<ScopeTabBusyState> original, expected;
				EventHandler<ScopeTabBusyState> combined;

				original = this.busyChanged;
				do
				{
					expected = original;
					combined = ( EventHandler<ScopeTabBusyState> )Delegate.Remove(expected, value);
					original = System.Threading.Interlocked.CompareExchange(ref this.busyChanged, combined, expected);
				} while (original != expected);
			}
		}

		#endregion

		#region Search Functionality

		/// <summary>
		/// The search-completed subscription moves from the old tab to the new one. A tab not yet
		/// refreshed is refreshed on selection; a refresh failure is logged and the selection still
		/// takes effect. The properties that depend on the selected tab are then all signalled.
		/// </summary>
		public ScopeTabViewModel SelectedTab
		{
			get { return selectedTab; }
			set
			{
				if (selectedTab == value)
					return;
				if (selectedTab != null)
					selectedTab.FullTextSearchCompleted -= this.TabViewModelFullTextSearchCompleted;

				selectedTab = value;
				if (value != null)
				{
					if (!value.IsRefreshed)
					{
						try
						{
							value.Refresh();
						}
						catch (Exception x)
						{
							LogManager.ExceptionLog.Error(x);
						}
					}

					value.FullTextSearchCompleted += this.TabViewModelFullTextSearchCompleted;
				}

				this.RaisePropertyChanged("SelectedTab");
				this.RaisePropertyChanged("BusyState");
				this.RaisePropertyChanged("SupportsSearch");
				this.RaisePropertyChanged("FullTextSearch");
				this.RaisePropertyChanged("SelectedTabIsBusy");
			}
		}

		/// <summary>
		/// BusyState is signalled before the event is forwarded and FullTextSearch after it, so
		/// listeners see the updated text.
		/// </summary>
		private void TabViewModelFullTextSearchCompleted(object sender, EventArgs e)
		{
			RaisePropertyChanged("BusyState");

			EventHandler handler = this.fullTextSearchCompleted;
			if (handler != null)
				handler(this, e);

			this.RaisePropertyChanged("FullTextSearch");
		}

		private EventHandler fullTextSearchCompleted;

		/// <summary>
		/// Uses the same retrying compare-and-swap as BusyChanged.
		/// </summary>
		public event EventHandler FullTextSearchCompleted
		{
			add
			{
				EventHandler original, expected;
				EventHandler combined;

				original = this.fullTextSearchCompleted;
				do
				{
					expected = original;
					combined = ( EventHandler )Delegate.Combine(expected, value);
					original = System.Threading.Interlocked.CompareExchange(ref this.fullTextSearchCompleted, combined, expected);
				} while (original != expected);
			}
			remove
			{
				EventHandler original, expected;
				EventHandler combined;

				original = this.fullTextSearchCompleted;
				do
				{
					expected = original;
					combined = ( EventHandler )Delegate.Remove(expected, value);
					original = System.Threading.Interlocked.CompareExchange(ref this.fullTextSearchCompleted, combined, expected);
				} while (original != expected);
			}
		}

		public bool SupportsSearch
		{
			get
			{
				var selectedTab = this.SelectedTab;
				return selectedTab != null && selectedTab.SupportsSearch;
			}
		}

		/// <summary>
		/// With no selected tab, or one without search support, the getter gives an empty string
		/// and the setter does nothing. Setter failures go to ExceptionPolicy rather than the
		/// binding.
		/// </summary>
		public string FullTextSearch
		{
			get
			{
				var selectedTab = this.SelectedTab;
				if (selectedTab != null && selectedTab.SupportsSearch)
					return selectedTab.FullTextSearch;
				return string.Empty;
			}
			set
			{
				var selectedTab = SelectedTab;
				if (selectedTab != null && selectedTab.SupportsSearch)
					try
					{
						selectedTab.FullTextSearch = value;
					}
					catch (Exception exception)
					{
						ExceptionPolicy.Instance.HandleException(exception);
					}
			}
		}

		/// <summary>
		/// Empty when the selected tab cannot search.
		/// </summary>
		public string SearchPlaceholderText
		{
			get
			{
				var selectedTab = this.SelectedTab;
				if (selectedTab != null && selectedTab.SupportsSearch)
					return selectedTab.SearchPlaceholderText;
				return string.Empty;
			}
		}

		/// <summary>
		/// True only for a selected tab that both can be busy and is busy.
		/// </summary>
		public bool SelectedTabIsBusy
		{
			get
			{
				var selectedTab = this.SelectedTab;
				return selectedTab != null && selectedTab.CanBeBusy && selectedTab.IsBusy;
			}
		}

		public bool IsConnected
		{
			get { return this.isConnected; }
			// Notifies and forwards to every tab on each assignment, even when the value is
			// unchanged.
			private set
			{
				this.isConnected = value;
				this.RaisePropertyChanged("IsConnected");
				foreach (var viewModel in Tabs)
					viewModel.OnConnectionChanged(value);
			}
		}

		#endregion

		/// <summary>
		/// Calls the supplied delegates on every request, so a provider reads the data as it is at
		/// call time.
		/// </summary>
		private class ScopeTabContext : IScopeTabContext
		{
			private readonly Func<ScopeDto[]> getScopes;
			private readonly Func<PositionDto[]> getPositions;
			private readonly Func<UnitTypeDto[]> getUnitTypes;

			public ScopeTabContext(Func<ScopeDto[]> getScopes, Func<PositionDto[]> getPositions, Func<UnitTypeDto[]> getUnitTypes)
			{
				this.getScopes = getScopes;
				this.getPositions = getPositions;
				this.getUnitTypes = getUnitTypes;
			}

			public ScopeDto[] GetAllScopes() { return getScopes(); }
			public PositionDto[] GetAllPositions() { return getPositions(); }
			public UnitTypeDto[] GetAllUnitTypes() { return getUnitTypes(); }
		}
	}
}
