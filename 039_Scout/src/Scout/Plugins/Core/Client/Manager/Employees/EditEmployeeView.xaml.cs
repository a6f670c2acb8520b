/*
 * Supplies the employee-editing dialog content and wires its controls when a view model is
 * assigned. Setting Model binds the info grid to the employee and fills the driver class list. It
 * also rebuilds the extra tabs from the model's custom view headers and records which Guid each
 * added tab belongs to. When one of those tabs is later selected, the view asks the model for that
 * Guid's view and shows it as the tab's content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Manager.Employees
{
    /// <summary>
    /// Представление редактирования служащего.
    /// </summary>
    public partial class EditEmployeeView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;
        /// <summary>
        /// Maps each custom tab added to _tabControl to the Guid of its settings view; selecting a
        /// tab not in this map does nothing.
        /// </summary>
        private readonly Dictionary<TabItem, Guid> _customTabItems;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="EditEmployeeView" />. 
        /// </summary>
        public EditEmployeeView()
        {
            InitializeComponent();
            _viewSettings = new DialogViewSetttings
                                {
                                    IsScoutLineVisible = false,
                                    ContentSidePadding = 12,
                                    ButtonsPadding = 12,
                                    ContentTopPadding = 12,
                                };
            _customTabItems = new Dictionary<TabItem, Guid>();
        }

        internal EditEmployeeViewModel Model
        {
            get { return DataContext as EditEmployeeViewModel; }
            set
            {
                DataContext = value;
                if (Model != null)
                {
                    InfoGrid.DataContext = Model.Employee;
                    DriverCategoriesList.DataContext = Model;
                    DriverClassesList.ItemsSource = Model.DriverClasses;
                    // Selects the first class whose Class equals the employee's current one; if
                    // none matches, the list has no selection.
                    DriverClassesList.SelectedItem = Model.DriverClasses.FirstOrDefault(a => a.Class == Model.Employee.Class.Class);
                    LoadImageButton.DataContext = Model;
                    DeletePhotoButton.DataContext = Model;
                    AddCustomSettingsViews();
                }
            }
        }

        /// <summary>
        /// Добавляет вкладку с кастомными настройками для сущности
        /// </summary>
        private void AddCustomSettingsViews()
        {
            var views = Model.GetCustomViewsHeaders();

            // Removes the tabs from an earlier Model assignment first, so assigning the model
            // again does not add duplicate tabs.
            foreach (var item in _customTabItems)
            {
                _tabControl.Items.Remove(item.Key);
            }

            _customTabItems.Clear();

            if (views == null)
                return;

            foreach (var view in views)
            {
                // If adding one header's tab fails, the error is logged and the remaining headers
                // still get their tabs.
                try
                {
                    var item = new TabItem {Header = view.Item2};
                    _tabControl.Items.Add(item);
                    _customTabItems.Add(item, view.Item1);
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.Error(ex);
                }
                
            }
        }

        #region IDialogView Members

        /// <summary>
        /// Инициализирует <see cref="DialogViewSetttings" />
        /// </summary>
        /// <value>
        /// Настройки представления диалога.
        /// </value>
        public DialogViewSetttings ViewSettings
        {
            get { return _viewSettings; }
        }

        #endregion

        private async void _tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item counts. SelectionChanged is a routed event, so it
            // can also arrive from nested selectors with items that are not TabItems, and those
            // return early.
            if (e != null && e.AddedItems != null && e.AddedItems.Count > 0)
            {
                TabItem item = e.AddedItems[0] as TabItem;
                if (item == null)
                    return;

                Guid itemId;
                if (!_customTabItems.TryGetValue(item, out itemId))
                    return;

                // The view is requested again each time the tab is selected. ConfigureAwait(true)
                // resumes on the UI thread so item.Content can be set, and a null view leaves the
                // current content in place.
                FrameworkElement view = await Model.GetCustomSettingsView(itemId).ConfigureAwait(true);

                if (view != null)
                    item.Content = view;
            }
        }
    }
}
