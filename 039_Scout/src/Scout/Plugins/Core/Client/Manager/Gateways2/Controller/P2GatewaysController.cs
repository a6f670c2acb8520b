/*
 * Keeps a navigation panel entry for the gateways module, with one child entry per gateway, and
 * gives each gateway its own view and view model, stored in a dictionary keyed by gateway id.
 * Start registers the top-level entry, builds the module view once and subscribes to connection
 * state changes; Stop undoes these steps. UpdateGatewaysList syncs the dictionary with a supplied
 * collection by adding new gateways, renaming known ones and removing missing ones. Connection
 * changes are passed to the module view model and to every gateway view model. Child entries are
 * attached only while the top-level entry exists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Client.Manager.Navigation;
using Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance;
using Scout.Plugins.Core.Platform2.Gateways;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Controller {
    public class P2GatewaysController {
        private NavigationPanelItem _navigationItem;

        private P2GatewaysControllerViewModel _viewModel;

        private P2GatewaysControllerView     _controlerControllerView;

        /// <summary>
        /// Holds at most one entry per gateway id; AddGateway, DeleteGateway, UpdateGatewaysList
        /// and Clear all change it.
        /// </summary>
        private readonly Dictionary<int, GatewayEntry> _gatewayInstances;

        /// <summary>
        /// Groups the navigation item, view and view model of one gateway so they are added and
        /// removed together; its fields are read-only once it is built.
        /// </summary>
        private class GatewayEntry {
            public readonly int                               GatewayId;
            public readonly NavigationPanelItem               NavigationItem;
            public readonly P2GatewayInstanceView             View;
            public readonly P2GatewayInstanceViewModel        ViewModel;

            public GatewayEntry(int gatewayId, NavigationPanelItem navigationPanelItem, P2GatewayInstanceView view, P2GatewayInstanceViewModel viewModel) {
                GatewayId = gatewayId;
                NavigationItem = navigationPanelItem;
                View = view;
                ViewModel = viewModel;
            }
        }

        /// <summary>
        /// Флаг, указывающий, установлено ли подключение к серверу
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Конструктор контроллера
        /// </summary>
        public P2GatewaysController() {
            _gatewayInstances = new Dictionary<int, GatewayEntry>();
            // Only the constructor sets this value, and AddGateway passes it to each new gateway
            // view model.
            IsConnected = true;
        }

        /// <summary>
        /// Запуск контроллера
        /// </summary>
        public void Start() {
            _navigationItem = new NavigationPanelItem {
                Id = new Guid(Scout.Plugins.Core.Client.Manager.Consts.ModuleGuids.TerminalsGatewayModuleGuid),
                Order = 2,
                Name = Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsGatewayModule_TerminalsGateway,
                Description =  Scout.Plugins.Core.Client.Manager.Properties.Resources.TerminalsGatewayModule_TerminalsGatewayDescription,
                Icon = new BitmapImage(new Uri ("pack://application:,,,/Scout.Plugins.Core.Client;component/Gateways2/Images/gateway.png")),
                Command = new DelegateCommand(ShowMainView) 
            };
            
            ViewController.Instance.AddNavigationItem(_navigationItem);

            // The view and view model are built only on the first Start, so a later Start reuses
            // them without calling Refresh again.
            if (_controlerControllerView == null) {
                _viewModel = new P2GatewaysControllerViewModel(this) {
                    IsConnected = true
                };
                _controlerControllerView = new P2GatewaysControllerView {
                    Model = _viewModel
                };
            _viewModel.Refresh();
            }

            // Removing the handler before adding it keeps a single subscription if Start runs more
            // than once.
            ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;
            ScoutServerConnection.Instance.ConnectionStateChanged += OnConnectionStateChanged;
        }

        /// <summary>
        /// Остановка контроллера
        /// </summary>
        public void Stop() {
            ScoutServerConnection.Instance.ConnectionStateChanged -= OnConnectionStateChanged;

            var navigationItem = _navigationItem;
            if (navigationItem != null) {
                ViewController.Instance.RemoveNavigationItem(navigationItem);
                _navigationItem = null;
            }

            // Stop leaves the gateway dictionary as it is; only Clear empties it.
            _viewModel = null; 
            if (_controlerControllerView != null){
              _controlerControllerView.Model = null;
              _controlerControllerView = null;
            }
        }

        /// <summary>
        /// Создание контроллыера шлюза
        /// </summary>
        public void CreateGateway(P2GatewayInfoV2 gateway)
        {
            AddGateway(gateway);
        }

        /// <summary>
        /// Добавление шлюза в список шлюзов
        /// </summary>
        private void AddGateway(P2GatewayInfoV2 gateway) {
            if (gateway == null)
                return;

            GatewayEntry existingInstance;
            // For a known id only the navigation name changes. The description and the view model
            // keep the data from the first call; for example, a gateway re-sent with a new
            // description still shows the old one.
            if (_gatewayInstances.TryGetValue(gateway.GatewayId, out existingInstance) && existingInstance != null) {
                existingInstance.NavigationItem.Name = gateway.GatewayName;
                return;
            }

            var navigationPanelItem = new NavigationPanelItem {
                Id = Guid.NewGuid(),
                ParentGuid = new Guid(Scout.Plugins.Core.Client.Manager.Consts.ModuleGuids.TerminalsGatewayModuleGuid),
                Description = gateway.GatewayDescription,
                Name = gateway.GatewayName,
                Icon = new BitmapImage(new Uri ("pack://application:,,,/Scout.Plugins.Core.Client;component/Gateways2/Images/su.png")),
            };

            var vm = new P2GatewayInstanceViewModel(gateway, IsConnected);
            var view = new P2GatewayInstanceView {
                Model = vm
            };

            var item = new GatewayEntry(gateway.GatewayId, navigationPanelItem, view, vm);

            // The lambda looks the id up when clicked, so after the gateway has been removed the
            // click does nothing.
            navigationPanelItem.Command = new DelegateCommand(() => OpenGatewayInstance(item.GatewayId));

            _gatewayInstances[item.GatewayId] = item;

            // Before Start or after Stop the entry is still stored but gets no place in the panel.
            var parent = _navigationItem;
            if (parent != null)
                parent.Children.Add(navigationPanelItem);
        }

        /// <summary>
        /// Удаление контроллера шлюза из списка шлюзов
        /// </summary>
        public void DeleteGateway(Int32 gatewayId) {
            GatewayEntry item;
            if (_gatewayInstances.TryGetValue(gatewayId, out item)) {
                _gatewayInstances.Remove(gatewayId);
                // The dictionary entry is removed before the panel item, and the view and view
                // model are simply let go.
                RemoveGateway(item);
            }
        }

        /// <summary>
        /// Удаление шлюза из списка шлюзов и контроллера
        /// </summary>
        private void RemoveGateway(GatewayEntry item) {
            var parent = _navigationItem;
            if (item == null || parent == null)
                return;

            // If Stop has already run, the child item is not removed from the old parent, but the
            // dictionary entry is already gone.
            parent.Children.Remove(item.NavigationItem);
        }

        /// <summary>
        /// Обновление списка шлюзов на панели 
        /// </summary>
        /// <param name="gateways"></param>
        public void UpdateGatewaysList(IReadOnlyCollection<P2GatewayInfoV2> gateways) {
            // Every known id starts as a removal candidate, and each id in the input is struck
            // off. Example: known {1, 2, 3} and input {2, 4} give add 4, rename 2, remove 1 and 3.
            var removedIds = new HashSet<Int32>(_gatewayInstances.Keys);

            foreach (var gateway in gateways) {
                if (gateway == null)
                    continue;

                AddGateway(gateway);
                removedIds.Remove(gateway.GatewayId);
            }

            // The loop walks the separate id set, so removing from the dictionary here does not
            // change the collection being enumerated.
            foreach (var gatewayId in removedIds) {
                GatewayEntry item;
                if (_gatewayInstances.TryGetValue(gatewayId, out item)) {
                    _gatewayInstances.Remove(gatewayId);
                    RemoveGateway(item);
                }
            }
        }

        /// <summary>
        /// Отображение шлюза
        /// </summary>
        public void OpenGatewayInstance(int gatewayId) {
            GatewayEntry item;
            // Also reached from panel item commands, so an unknown id is ignored quietly.
            if (!_gatewayInstances.TryGetValue(gatewayId, out item) || item == null)
                return;

            var navigationPanelItem = item.NavigationItem;
            if (navigationPanelItem == null)
                return;

            // Init runs on every open, not only the first, before the view is shown.
            navigationPanelItem.Select();
            item.ViewModel.Init();
            ViewController.Instance.ShowMainView(item.View, null);
        }

        /// <summary>
        /// Отображение представления шлюзов
        /// </summary>
        public void ShowMainView() {
            var navigationItem = _navigationItem;
            if (navigationItem == null)
                return;

            // Unlike a gateway view, the module view is shown together with its navigation item.
            ViewController.Instance.ShowMainView(_controlerControllerView, navigationItem);
            navigationItem.Select();
        }

        /// <summary>
        /// Очистка контроллера
        /// </summary>
        public void Clear() {
            // Clear drops every gateway and its panel children but leaves the top-level entry and
            // the connection subscription, so the controller stays started.
            _gatewayInstances.Clear();
            var navigationItem = _navigationItem;
            if (navigationItem != null)
                navigationItem.Children.Clear();

            var vm = _viewModel;
            if (vm != null)
                vm.Gateways.Clear();
        }

        /// <summary>
        /// Событие в изменении состояния подключения
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateEventArgs e) {
            // The view model is null after Stop. The handler is unsubscribed then, but the check
            // still protects against a call arriving late.
            var vm = _viewModel;
            if (vm != null)
                vm.IsConnected = e.IsConnected;

            var items = _gatewayInstances;
            if (items != null) {
                // Each gateway view model is told the new state. The controller's own IsConnected
                // stays as it is, so gateways added later still start from that value.
                foreach (var item in items) {
                    var gatewayInstance = item.Value;
                    if (gatewayInstance != null && gatewayInstance.ViewModel != null)
                        gatewayInstance.ViewModel.IsConnectedChanged(e.IsConnected);
                }
            }
        }
    }
}
