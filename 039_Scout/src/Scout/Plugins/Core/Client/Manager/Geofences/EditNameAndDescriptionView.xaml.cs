/*
 * Hosts a dialog view that adds one tab per custom view supplied by its view model. Setting Model
 * assigns the DataContext, rebuilds those tabs and records each tab's Guid. If the tab count is
 * below the required minimum, the tab headers are hidden. Selecting a mapped tab asks the model
 * for its view asynchronously and puts that view into the tab.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using TabItem = System.Windows.Controls.TabItem;

namespace Scout.Plugins.Core.Client.Manager.Geofences
{
    public partial class EditNameAndDescriptionView : IDialogView
    {
        /// <summary>
        /// Holds only the tabs generated from the model's headers, each with the Guid used to
        /// request its view; tabs defined elsewhere are never removed through it.
        /// </summary>
        private readonly Dictionary<TabItem, Guid> _tabAndViewType;
        private readonly DialogViewSetttings _viewSettings;

        public EditNameAndDescriptionView()
        {
            InitializeComponent();
            _viewSettings = new DialogViewSetttings {IsScoutLineVisible = false};
            _tabAndViewType = new Dictionary<TabItem, Guid>();
        }


        public EditNameAndDescriptionViewModel Model
        {
            get { return DataContext as EditNameAndDescriptionViewModel; }
            set
            {
                DataContext = value;
                if(value!=null)
                {
                    PopulateCustomViewTabs();
                    // Admins need at least two tabs and others at least one before headers stay
                    // visible.
                    int countMustBe = Model.IsAdmin ? 2 : 1;
                    if( _tabControl.Items.Count < countMustBe)
                    {
                        ShowSingleTab(); //No custom views, so the tab headers are hidden
                    }
                }
            }
        }

        
        private void PopulateCustomViewTabs()
        {
            Tuple<Guid, string>[] headers = Model.GetCustomViewsHeaders();


            // Removing the previous generated tabs first keeps a second Model assignment from
            // duplicating them.
            foreach (var kvp in _tabAndViewType)
            {
                _tabControl.Items.Remove(kvp.Key);
            }
            _tabAndViewType.Clear();

            if (headers == null || headers.Length == 0) return;
            foreach (var header in headers)
            {
                try
                {
                   
                    var tabItem = new TabItem(){Header=header.Item2};
                    _tabControl.Items.Add(tabItem);
                    _tabAndViewType.Add(tabItem, header.Item1);
                }
                catch(Exception ex)
                {
                    // A header whose tab cannot be added is logged and skipped, and the remaining
                    // headers are still processed.
                    LogManager.ExceptionLog.Error(ex);
                }
            }
        }

        private void ShowSingleTab()
        {
            var style = new Style();
            style.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed));
            _tabControl.ItemContainerStyle = style;
        }

        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }

        private async void OnTabControlSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
        {
            // Only the first newly selected item is handled.
            if (selectionChangedEventArgs == null || selectionChangedEventArgs.AddedItems == null || selectionChangedEventArgs.AddedItems.Count == 0) return;
            TabItem item = selectionChangedEventArgs.AddedItems[0] as TabItem;
            if (item == null) return;
            Guid t;
            if (_tabAndViewType.TryGetValue(item, out t))
            {
                // Resuming on the captured UI context lets item.Content be set. The view is
                // fetched on every selection, and a null result keeps the current content.
                FrameworkElement view = await Model.GetCustomSettingsView(t).ConfigureAwait(true);
                if (view != null)
                    item.Content = view;
            }
        }
    }
}
