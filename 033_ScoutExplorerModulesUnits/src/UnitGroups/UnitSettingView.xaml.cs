/*
 * Hosts the unit settings tabs and hands each child view its part of the UnitSettingsViewModel.
 * The Model setter pushes each sub-model into its child view, and each child's Loaded handler
 * reads the same sub-model again, so the child ends up with it whichever of the two runs last.
 * Plugin tabs are rebuilt asynchronously whenever Model is set, with a generation counter that
 * drops callbacks from an earlier rebuild. A plugin tab's content is fetched each time it is
 * selected. The main tab the user last picked is remembered and restored across model changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Scout.Explorer.Modules.Units.FuelSpentRates;
using Scout.Explorer.Modules.Units.LogicRules;
using Scout.Explorer.Modules.Units.Sensors.Analog;
using Scout.Explorer.Modules.Units.Sensors.Digital;
using Scout.Explorer.Modules.Units.Sensors.Discrete;
using Scout.Explorer.Modules.Units.Sensors.Logical;
using Scout.Explorer.Modules.Units.TerminalInformation;
using Scout.Explorer.Modules.Units.UnitGroups.Controls;
using Telerik.Windows.Controls;
using Scout.Infrastructure.Client.Async;
using Scout.Explorer.Modules.Units.UnitInformation;
using Scout.Infrastructure.Logging;

namespace Scout.Explorer.Modules.Units.UnitGroups
{
    public partial class UnitSettingView : UserControl
    {
        private MainSettingsRadTabItem _lastManuallySelectedMainSettingTab;
        /// <summary>
        /// Maps each plugin tab added here to the Guid used to fetch its view; only these tabs are
        /// removed on rebuild or served on selection.
        /// </summary>
        private readonly Dictionary<SecondarySettingRadTabItem, Guid> _customTabsItems;
        /// <summary>
        /// Each rebuild increments this, and its callbacks check it, so work from an earlier
        /// rebuild is dropped: model A sets 1, model B sets 2, and a late callback from A sees 1 !=
        /// 2 and returns.
        /// </summary>
        private int _customSettingsGeneration;
        private UnitInformationView UnitInformation { get; set; }
        public static Thickness SecondaryTabsPadding { get; } = new Thickness(9, 6, 9, 6);

        public UnitSettingsViewModel Model
        {
            // Model is just the DataContext cast, so any other DataContext makes it null.
            get => DataContext as UnitSettingsViewModel;
            set
            {
                DataContext = value;

                // A null model clears DataContext but leaves the children's models and the plugin
                // tabs as they were.
                if (Model == null)
                    return;

                if (UnitInformation != null)
                    UnitInformation.Model = Model.UnitInformation;
                if (AnalogSensors != null)
                    AnalogSensors.Model = Model.AnalogSensors;
                if (DiscreteSensors != null)
                    DiscreteSensors.Model = Model.DiscreteSensors;
                if (DigitalSensors != null)
                    DigitalSensors.Model = Model.DigitalSensors;
                if (LogicRules != null)
                    LogicRules.ViewModel = Model.LogicRules;
                if (LogicalSensors != null)
                    LogicalSensors.Model = Model.LogicalSensors;
                if (Filtration != null)
                    Filtration.Model = Model.Filtration;
                if (FuelSpentRates != null)
                    FuelSpentRates.Model = Model.FuelSpentRates;
                if (TerminalInformation != null)
                    TerminalInformation.ViewModel = Model.TerminalInformation;
                
                AttachCustomSettings();

                if (MainSettingsView == null)
                    return;

                // If the selected tab is now collapsed and the user last chose TerminalTabs, the
                // selection moves to index 0 with the handler detached. The reset is then not
                // recorded, and TerminalTabs is still restored once a later model shows it.
                if (MainSettingsView.SelectedItem is MainSettingsRadTabItem tabItem &&
                    tabItem.Visibility == Visibility.Collapsed &&
                    _lastManuallySelectedMainSettingTab == TerminalTabs)
                {
                    MainSettingsView.SelectionChanged -= MainSettingsView_OnSelectionChanged;
                    MainSettingsView.SelectedIndex = 0;
                    MainSettingsView.SelectionChanged += MainSettingsView_OnSelectionChanged;
                }
                else if (_lastManuallySelectedMainSettingTab != null &&
                         _lastManuallySelectedMainSettingTab.Visibility == Visibility.Visible)
                    MainSettingsView.SelectedItem = _lastManuallySelectedMainSettingTab;
            }
        }

        /// <summary>
        /// Removes the plugin tabs added by the last call, hides PluginsTab when the model has no
        /// custom views, and otherwise adds one tab per header. Each tab is added as its view
        /// callback arrives.
        /// </summary>
        private void AttachCustomSettings()
        {
            if (PluginsTabView?.Items == null)
                return;

            // Captured before removal so the user's plugin tab position can be restored after tabs
            // are re-added.
            var selectedIndex = PluginsTabView.SelectedIndex;
            var generation = ++_customSettingsGeneration;

            foreach (var customTab in _customTabsItems)
            {
                if (customTab.Key != null)
                    PluginsTabView.Items?.Remove(customTab.Key);
            }

            _customTabsItems.Clear();

            var headers = Model?.GetCustomViewHeaders();

            if (headers == null || headers.Count == 0)
            {
                if (PluginsTab != null)
                    PluginsTab.Visibility = Visibility.Collapsed;
                return;
            }

            if (PluginsTab != null)
                PluginsTab.Visibility = Visibility.Visible;

            foreach (var customViewHeader in headers)
            {
                try
                {
                    // Header Key is the Guid passed back on selection, and Value is the tab
                    // caption. Tabs appear in the order the callbacks arrive, and the list changes
                    // on the UI thread.
                    Model?.GetCustomSettingsView(customViewHeader.Key, view =>
                    {
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            if (generation != _customSettingsGeneration)
                                return;

                            var tabItem = new SecondarySettingRadTabItem
                            {
                                Header = customViewHeader.Value,
                                Padding = SecondaryTabsPadding
                            };
                            
                            PluginsTabView.Items.Add(tabItem);
                            _customTabsItems.Add(tabItem,customViewHeader.Key);
                            // Clamps to the last valid index as tabs arrive; the clamped value is
                            // stored back, so it can only shrink.
                            selectedIndex = Math.Min(selectedIndex, PluginsTabView.Items.Count-1);
                            PluginsTabView.SelectedIndex = selectedIndex;
                        });
                    });
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog?.Error(ex);
                }
            }
        }

        public UnitSettingView()
        {
            InitializeComponent();

            // Must exist before Model is first set, because AttachCustomSettings iterates it.
            _customTabsItems = new Dictionary<SecondarySettingRadTabItem, Guid>();

            // Created in code instead of XAML, and wrapped in an AdornerDecorator so its content
            // has an adorner layer inside the tab.
            UnitInformation = new UnitInformationView { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch, Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent)};
            UnitInformation.Loaded += UnitInformationLoaded;
            var decorator = new AdornerDecorator{Child = UnitInformation};
            MainSettings.Content = decorator;
        }

        /// <summary>
        /// Fetches the selected plugin tab's view again on every selection and sets it as the tab
        /// content on the UI thread; a null view keeps the previous content.
        /// </summary>
        private void PluginsTabViewOnSelectionChanged(object sender, RadSelectionChangedEventArgs radSelectionChangedEventArgs)
        {
            if (radSelectionChangedEventArgs?.AddedItems == null || radSelectionChangedEventArgs.AddedItems.Count == 0)
                return;

            var tabItem = radSelectionChangedEventArgs.AddedItems[0] as SecondarySettingRadTabItem;
            if (tabItem == null)
                return;

            if (!_customTabsItems.TryGetValue(tabItem, out Guid viewGuid))
                return;

            Model?.GetCustomSettingsView(viewGuid, view =>
            {
                ThreadExtensions.BeginInvokeInUiThread(() =>
                {
                    if (view != null)
                        tabItem.Content = view;
                });
            });
        }

        /// <summary>
        /// Like the handlers after it, this repeats the setter's assignment for one child; with no
        /// Model it assigns null, clearing the child.
        /// </summary>
        private void AnalogSensorsLoaded(object sender, RoutedEventArgs e)
        {
            if (AnalogSensors != null)
                AnalogSensors.Model = Model?.AnalogSensors;
        }

        private void LogicalSensorsLoaded(object sender, RoutedEventArgs e)
        {
            if (LogicalSensors != null)
                LogicalSensors.Model = Model?.LogicalSensors;
        }

        private void UnitInformationLoaded(object sender, RoutedEventArgs e)
        {
            if (UnitInformation != null)
                UnitInformation.Model = Model?.UnitInformation;
        }

        private void DiscreteSensorsLoaded(object sender, RoutedEventArgs e)
        {
            if (DiscreteSensors != null)
                DiscreteSensors.Model = Model?.DiscreteSensors;
        }

        private void DigitalSensorsLoaded(object sender, RoutedEventArgs e)
        {
            if (DigitalSensors != null)
                DigitalSensors.Model = Model?.DigitalSensors;
        }

        private void FiltrationLoaded(object sender, RoutedEventArgs e)
        {
            if (Filtration != null)
                Filtration.Model = Model?.Filtration;
        }

        private void FuelSpentRatesLoaded(object sender, RoutedEventArgs e)
        {
            if (FuelSpentRates != null)
                FuelSpentRates.Model = Model?.FuelSpentRates;
        }

        private void LogicRulesLoaded(object sender, RoutedEventArgs e)
        {
            if (LogicRules != null)
                LogicRules.ViewModel = Model?.LogicRules;
        }

        private void TerminalInformationLoaded(object sender, RoutedEventArgs e)
        {
            if (TerminalInformation != null)
                TerminalInformation.ViewModel = Model?.TerminalInformation;
        }

        /// <summary>
        /// Records user and setter selections alike; only the setter's reset to index 0 is
        /// excluded, by detaching this handler.
        /// </summary>
        private void MainSettingsView_OnSelectionChanged(object sender, RadSelectionChangedEventArgs e)
        {
            if (e?.AddedItems == null || e.AddedItems.Count == 0 || !(e.AddedItems[0] is MainSettingsRadTabItem))
                return;

            _lastManuallySelectedMainSettingTab = (MainSettingsRadTabItem)e.AddedItems[0];

            // Runs logic rule validation whenever a selection change leaves the logic rules tab
            // selected.
            if (LogicRulesTabItem?.IsSelected == true)
                Model?.ValidateLogicRulesCommand.Execute();
        }
    }
}
