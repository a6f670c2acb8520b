/*
 * Code-behind for a driver-editing dialog that wires the view model's parts into child controls
 * and builds plugin settings tabs. Setting Model binds the child views and then calls
 * AttachCustomSettings. That method rebuilds one tab per custom view header and records each tab's
 * Guid in _customTabsItems. The selection handler uses that map to fetch and show a tab's view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Scout.Explorer.Modules.Units.UnitGroups.Controls;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using Telerik.Windows.Controls;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    /// <summary>
    /// Interaction logic for EditDriverView.xaml
    /// </summary>
    public partial class EditDriverView : UserControl, IDialogView
    {
        /// <summary>
        /// Maps each plugin tab added by AttachCustomSettings to its custom view Guid. It is used
        /// to remove the old tabs and to find the view to load when a tab is selected.
        /// </summary>
        private readonly Dictionary<RadTabItem, Guid> _customTabsItems;        
        private readonly DialogViewSetttings _dialogSettings = new DialogViewSetttings
        {
            IsScoutLineVisible = true,
            ContentSidePadding = 12,
            ButtonsPadding = 12,
            ContentTopPadding = 12
        };

        public static Thickness SecondaryTabsPadding { get { return new Thickness(9, 6, 9, 6); } }
        private DriverInformationView DriverInformation { get; set; }

        public EditDriverView()
        {
            InitializeComponent();

            _customTabsItems = new Dictionary<RadTabItem, Guid>();

            DriverInformation = new DriverInformationView {HorizontalAlignment = HorizontalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Stretch};
            // The decorator gives the information view its own adorner layer inside the tab.
            var decorator = new AdornerDecorator {Child = DriverInformation};
            EmployyDataTab.Content = decorator;
        }

        public EditDriverViewModel Model
        {
            get { return this.DataContext as EditDriverViewModel; }
            set
            {
                this.DataContext = value;
                // The getter casts DataContext again, so null or another type returns here and
                // leaves the child view models and plugin tabs unchanged.
                if (Model == null) return;
                DriverAvailableUnits.ViewModel = Model.DriverAvailableUnits;
                DriverIdentificationsData.ViewModel = Model.DriverIdentifications;
                DriverInformation.ViewModel = Model?.DriverInformation;
                DriverTokensData.ViewModel = Model?.DriverTokens;

                AttachCustomSettings();
            }
        }

        private void AttachCustomSettings()
        {
            if (PluginsTabView?.Items == null) return;

            // Captured before the rebuild so the earlier selection can be restored once the new
            // tabs arrive.
            var selectedIndex = PluginsTabView.SelectedIndex;
            // Removes the tabs from the previous model before the map is cleared, so repeated
            // Model sets don't stack duplicate tabs.
            foreach (var tabItem in _customTabsItems)
            {
                if (tabItem.Key != null)
                {
                    PluginsTabView.Items.Remove(tabItem.Key);
                }
            }
            _customTabsItems.Clear();

            var customViews = Model?.GetCustomViewHeaders();

            if (customViews == null || customViews.Count == 0)
            {
                if (PluginsTab != null) PluginsTab.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            if (PluginsTab != null) PluginsTab.Visibility = System.Windows.Visibility.Visible;

            foreach (var customViewHeader in customViews)
            {
                try
                {
                    // The view is delivered through a callback, and the tab is created on the UI
                    // thread. The view passed here is not placed in the tab; content is loaded
                    // later in the selection handler.
                    Model?.GetCustomSettingsView(customViewHeader.Key, (view) => ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        var tabItem = new SecondarySettingRadTabItem { Header = customViewHeader.Value, Padding = SecondaryTabsPadding };
                        PluginsTabView.Items.Add(tabItem);
                        _customTabsItems.Add(tabItem, customViewHeader.Key);
                        // Clamps the restored index to the current tab count. For example, a saved
                        // index of 3 with 2 items becomes 1, and -1 stays -1.
                        selectedIndex = Math.Min(selectedIndex, PluginsTabView.Items.Count - 1);
                        PluginsTabView.SelectedIndex = selectedIndex;
                    }));
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog?.Error(ex);
                }
            }
        }

        public DialogViewSetttings ViewSettings => _dialogSettings;

        private void PluginsTabViewOnSelectionChanged(object sender, RadSelectionChangedEventArgs radSelectionChangedEventArgs)
        {
            var selectionChangedEventArgs = radSelectionChangedEventArgs;
            // Only the first newly selected item is considered.
            if (selectionChangedEventArgs?.AddedItems == null || selectionChangedEventArgs.AddedItems.Count == 0) return;

            var tabItem = selectionChangedEventArgs.AddedItems[0] as SecondarySettingRadTabItem;
            if (tabItem == null) return;
            Guid customViewHeader;
            if (!_customTabsItems.TryGetValue(tabItem, out customViewHeader)) return;

            // Fetches the view again on every selection of a mapped tab. A null view leaves the
            // tab's current content in place.
            Model?.GetCustomSettingsView(customViewHeader, (view) => ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                if (view != null)
                    tabItem.Content = view;
            }));
        }
    }
}
