using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using JetBrains.Annotations;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Gateways2.Terminals;
using Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports;
using Scout.Plugins.Core.Client.Manager.Gateways2.Translations;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Platform2.Gateways;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    /// <summary>
    /// View model of <see cref="P2GatewayInstanceView"/>.
    /// </summary>
    public sealed class P2GatewayInstanceViewModel : ViewModelBase
    {
        private GatewayInstanceTab _selectedTab;
        private readonly P2GatewayTerminalsViewModel _readerListContext;
        private readonly P2GatewayPortsViewModel _readerPortsPortsContext;
        private readonly P2GatewayTranslationsViewModel _readerTranslationsContext;

        /// <summary>
        /// Gets the tabs collection..
        /// </summary>
        [NotNull]
        public ObservableCollection<GatewayInstanceTab> Tabs { get; }


        /// <summary>
        /// Gets the selected tab.
        /// </summary>
        public GatewayInstanceTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                // Null is ignored so the selection always holds a tab once one has been set.
                if (value == null)
                    return;

                // A tab's data loads the first time it is selected and is not reloaded on later
                // selections.
                _selectedTab = value;

                // ReSharper disable once AssignNullToNotNullAttribute
                // ReSharper disable once PossibleNullReferenceException
                if(!_selectedTab.ViewModel.IsRefreshed)
                    _selectedTab.ViewModel.Refresh();

                RaisePropertyChanged(nameof(SelectedTab));
            }
        }

    
        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewayInstanceViewModel" /> class.
        /// </summary>
        /// <param name="gatewayInfo"></param>
        public P2GatewayInstanceViewModel([NotNull] P2GatewayInfoV2 gatewayInfo, bool isConnected)
        {
  
            // Terminals get the whole gateway info, while ports and translations get only the
            // gateway id.
            _readerListContext = new P2GatewayTerminalsViewModel(gatewayInfo);
            var readerListView = new P2GatewayTerminalsView { Model = _readerListContext };

            var readerListTab = new GatewayInstanceTab(Resources.GatewayOnlineDataView_TabHeader, readerListView,
                                                       _readerListContext);

            _readerPortsPortsContext = new P2GatewayPortsViewModel(gatewayInfo.GatewayId);
            var portsView = new P2GatewayPortsView {Model = _readerPortsPortsContext};
            var portsTab = new GatewayInstanceTab(Resources.GatewayPortsView_TabHeader, portsView, _readerPortsPortsContext);

            _readerTranslationsContext = new P2GatewayTranslationsViewModel(gatewayInfo.GatewayId);
            var translationsView = new P2GatewayTranslationsView {Model = _readerTranslationsContext};
            var translationsTab = new GatewayInstanceTab(Resources.GatewayTranslationsView_TabHeader, translationsView, _readerTranslationsContext);

            // Runs after all three tab view models exist, so every tab starts with the same
            // connection state.
            IsConnectedChanged(isConnected);

            // The backing field is set directly so the first tab is selected without triggering
            // its refresh; that tab is loaded through Init.
            _selectedTab = readerListTab;


            Tabs = new ObservableCollection<GatewayInstanceTab>(new List<GatewayInstanceTab>(3)
            {
                readerListTab,
                portsTab,
                translationsTab

            });
        }

        /// <summary>
        /// Initializes only the terminals tab; the other tabs load when first selected.
        /// </summary>
        public void Init()
        {
            _readerListContext?.Init();
        }

        /// <summary>
        /// Pushes one connection state to every tab so they all agree.
        /// </summary>
        public void IsConnectedChanged(bool isConnected)
        {
            if (_readerListContext != null)
            {
                _readerListContext.IsConnected = isConnected;
            }

            if (_readerPortsPortsContext != null)
            {
                _readerPortsPortsContext.IsConnected = isConnected;
            }

            if (_readerTranslationsContext != null)
            {
                _readerTranslationsContext.IsConnected = isConnected;
            }
        }
    }

    /// <summary>
    /// Represents tab item in <see cref="P2GatewayInstanceViewModel"/>'s Tabs Collection.
    /// </summary>
    public sealed class GatewayInstanceTab
    {
        /// <summary>
        /// Gets the display text tab's header.
        /// </summary>
        public string HeaderText { get; private set; }

        /// <summary>
        /// Gets the tab's content.
        /// </summary>
        public FrameworkElement View { get; private set; }

        /// <summary>
        /// Gets the tab's view model.
        /// </summary>
        public IP2GatewayInstanceTabViewModel ViewModel { get; }


        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayInstanceTab"/> class.
        /// </summary>
        /// <param name="headerText">The text displayed in tab's item.</param>
        /// <param name="view">The content of the tab</param>
        /// <param name="viewModel">The view model of tab's content.</param>
        public GatewayInstanceTab(string headerText, [NotNull] FrameworkElement view, [NotNull] IP2GatewayInstanceTabViewModel viewModel)
        {
            HeaderText = headerText;
            View = view;
            ViewModel = viewModel;
        }
    }
}
