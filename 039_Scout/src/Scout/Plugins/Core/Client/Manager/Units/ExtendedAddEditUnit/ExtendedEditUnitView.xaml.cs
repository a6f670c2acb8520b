/*
 * Adds tabs to a tab control from the view model's custom data titles and loads each tab's content
 * when it is selected. Setting Model rebuilds the tabs, and the dictionary maps each added tab to
 * its id for the selection handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Logging;
using UnitEditing;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    public partial class ExtendedEditUnitView : UserControl
    {
        /// <summary>
        /// Holds only the tabs added here, so rebuilding removes just those and leaves the other
        /// tabs alone.
        /// </summary>
        private readonly Dictionary<TabItem, Guid> _tabMapper;

        public ExtendedEditUnitView()
        {
            InitializeComponent();
            _tabMapper = new Dictionary<TabItem, Guid>();
        }

        internal UnitEditViewModel Model
        {
            get { return DataContext as UnitEditViewModel; }
            set
            {
                DataContext = value;
                // Reads back through DataContext, so a null or non-UnitEditViewModel value leaves
                // the tabs unchanged.
                if (Model == null)
                    return;

                PopulateControls();
            }
        }
        
        private void PopulateControls()
        {
            Tuple<Guid, string>[] tabHeaders = Model.GetCustomDataTitles();

            // Old tabs are removed even when the new titles are null.
            foreach (KeyValuePair<TabItem, Guid> pair in _tabMapper)
                _unitTabControl.Items.Remove(pair.Key);
            _tabMapper.Clear();

            if (tabHeaders == null)
                return;

            foreach (Tuple<Guid, string> tab in tabHeaders)
            {
                // A failing tab is logged and skipped; the remaining titles still get tabs.
                try
                {
                    var tabItem = new TabItem {Header = tab.Item2};
                    _unitTabControl.Items.Add(tabItem);
                    _tabMapper.Add(tabItem, tab.Item1);
                }
                catch(Exception ex)
                {
                    LogManager.ExceptionLog.Error(ex);
                }
            }
        }

        private async void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e?.AddedItems == null || e.AddedItems.Count == 0)
                return;

            var selectedTab = e.AddedItems[0] as TabItem;
            if (selectedTab == null)
                return;

            Guid id;
            // Tabs not added by PopulateControls have no id and are ignored.
            if (!_tabMapper.TryGetValue(selectedTab, out id))
                return;

            // Fetched on every selection; a null result keeps the tab's current content.
            FrameworkElement content = await Model.GetCustomDataViewAsync(id);
            if (content == null)
                return;
            selectedTab.Content = content;
        }
    }
}
