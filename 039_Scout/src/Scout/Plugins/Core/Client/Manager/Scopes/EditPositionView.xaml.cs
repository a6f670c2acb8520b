/*
 * Builds one tab per edit provider for a position and fills each tab lazily. Setting Model assigns
 * the DataContext and rebuilds the tabs from the model's provider titles, and each tab's provider
 * Guid is recorded in a map. Selecting a tab asks the model to load that provider's view
 * asynchronously and places it in the tab.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using PositionEditing;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public partial class EditPositionView : UserControl, IDialogView
    {
        /// <summary>
        /// Maps each tab this class created to its provider Guid. Rebuilds remove only these tabs,
        /// and selection uses the map to find the id.
        /// </summary>
        private readonly Dictionary<TabItem, Guid> _tabControlItems;
        private readonly DialogViewSetttings _viewSettings;

        public EditPositionView()
        {
            InitializeComponent();

            _viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ButtonsPadding = 14,
                ContentSidePadding = 14,
                ContentTopPadding = 14
            };

            _tabControlItems = new Dictionary<TabItem, Guid>();
        }

        internal PositionEditViewModel Model
        {
            get { return DataContext as PositionEditViewModel; }
            set
            {
                DataContext = value;

                // Model reads DataContext back through a cast, so a null value skips the rebuild
                // and the old tabs stay.
                if (Model != null)
                {
                    Model_OnChanged();
                }
            }
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }

        private void Model_OnChanged()
        {
            // Item1 of each entry is the provider id and Item2 is the tab header.
            var selectedTabIds = Model.GetEditProviderTitles();
            foreach (var pair in _tabControlItems)
            {
                _tabControl.Items.Remove(pair.Key);
            }
            _tabControlItems.Clear();

            if (selectedTabIds == null)
            {
                return;
            }

            foreach (var selectedTab in selectedTabIds)
            {
                // If adding one tab fails, the error is logged and the remaining tabs are still
                // added.
                try
                {
                    var item = new TabItem()
                    {
                        Header = selectedTab.Item2,
                    };

                    _tabControl.Items.Add(item);
                    _tabControlItems.Add(item, selectedTab.Item1);
                }
                catch (Exception e)
                {
                    LogManager.ExceptionLog.Error(e);
                }
            }
        }

        private async void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is used.
            if (e == null || e.AddedItems == null || e.AddedItems.Count == 0) return;

            var selectedTab = e.AddedItems[0] as TabItem;
            if (selectedTab == null) return;

            Guid selectedTabId;
            if (_tabControlItems.TryGetValue(selectedTab, out selectedTabId) == false) return;

            // The view is requested again on every selection, and a null result leaves the tab's
            // previous content in place.
            var content = await Model.LoadViewAsync(selectedTabId);
            if (content != null)
            {
                selectedTab.Content = content;
            }
        }
    }
}
