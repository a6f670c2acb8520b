/*
 * Edits a unit inside a dialog. Setting Model binds the view to an AddEditUnitViewModel, copies
 * its Password into the password box and rebuilds one tab per schema pair the model returns. Edits
 * in the box are written back to the model. Selecting a tab asks the model, asynchronously, for an
 * editing control for that tab's unit type id and shows it as the tab's content. The tab-to-id
 * dictionary is the only record of which tabs were generated and must be removed on a rebuild.
 */
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Units.SimpleAddEditUnit
{
    /// <summary>
    /// Interaction logic for SimpleAddEditUnitView.xaml
    /// </summary>
    public partial class SimpleAddEditUnitView : UserControl, IDialogView
    {
        // key: TabItem | value: Id of UnitType
        private readonly Dictionary<TabItem, Guid> _tabsWithUnitTypes;

        /// <summary>
        /// Created once in the constructor with the separator line hidden and 12-unit padding, and
        /// returned as is by ViewSettings.
        /// </summary>
        private readonly DialogViewSetttings _viewSettings;

        public SimpleAddEditUnitView()
        {
            this.InitializeComponent();

            this._viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ContentSidePadding = 12,
                ContentTopPadding = 12,
                ButtonsPadding = 12
            };

            this._tabsWithUnitTypes = new Dictionary<TabItem, Guid>();
        }

        internal AddEditUnitViewModel Model
        {
            get { return this.DataContext as AddEditUnitViewModel; }
            set
            {
                this.DataContext = value;
                // With a null model the DataContext is cleared, but the tabs and the password box
                // keep their previous state.
                if (this.Model == null) return;
                // The password is copied by hand because PasswordBox.Password is not a dependency
                // property and cannot be data-bound.
                pwdBox.Password = this.Model.Password;
                this.RenewTabControl();
            }
        }

        private void RenewTabControl()
        {
            var unitTypes = this.Model.GetSchemas();

            // clear tab control
            foreach (var tab in this._tabsWithUnitTypes)
            {
                // Only tabs generated by this method are removed, so any tabs declared in the XAML
                // survive a rebuild.
                _tabControl.Items.Remove(tab.Key);
            }
            this._tabsWithUnitTypes.Clear();
            if (unitTypes == null) return;
            foreach (var unitType in unitTypes)
            {
                // A failure while adding one tab is logged and skipped, and the remaining schemas
                // are still turned into tabs.
                try
                {
                    // create tab page
                    var tab = new TabItem { Header = unitType.Item2 };
                    _tabControl.Items.Add(tab);
                    this._tabsWithUnitTypes.Add(tab, unitType.Item1);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.Error(ex);
                }
            }
        }

        private void PwdBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.Model != null) this.Model.Password = pwdBox.Password;
        }

        #region IDialogView

        public DialogViewSetttings ViewSettings
        {
            get { return this._viewSettings; }
        }

        private async void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is used.
            if (e == null || e.AddedItems == null || e.AddedItems.Count == 0) return;
            var currentTab = e.AddedItems[0] as TabItem;
            if (currentTab == null) return;
            Guid unitTypeId;
            // The event also bubbles up from nested selectors and fires for tabs not generated
            // here; those have no id and are ignored.
            if (!this._tabsWithUnitTypes.TryGetValue(currentTab, out unitTypeId)) return;
            // A new control is requested on every selection, so returning to a tab replaces its
            // previous content.
            var control = await this.Model.CreateEditingControlAsync(unitTypeId);
            if (control == null) return;
            currentTab.Content = control;
        }

        #endregion IDialogView
    }
}
