/*
 * Hosts the map toolbar's controls in a Telerik RadToolBar and keeps them in sync with the
 * ToolbarItems of a MapToolbarViewModel held as DataContext. Setting Model removes the old model's
 * controls, adds the new model's controls and subscribes to changes in its collection. On each
 * collection change the view removes every control and re-adds them in collection order.
 */
namespace Scout.Explorer.Modules.Map.MapToolbar
{
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using Scout.Plugins.Map.Client.MapToolbar;

    using Telerik.Windows.Controls;

    /// <summary>
    /// Represents a toolbar's view.
    /// </summary>
    public partial class MapToolbarView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapToolbarView"/> class.
        /// </summary>
        public MapToolbarView()
        {
            InitializeComponent();

            DataContextChanged += MapToolbarView_DataContextChanged;
        }

        private void MapToolbarView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any data context that is not a toolbar view-model is reset to null, so Model only
            // ever sees a toolbar view-model or null.
            if (!(e.NewValue is MapToolbarViewModel))
            {
                DataContext = null;
            }
        }

        /// <summary>
        /// Gets or sets toolbar's viewmodel.
        /// </summary>
        public MapToolbarViewModel Model
        {
            get
            {
                return DataContext as MapToolbarViewModel;
            }
            set
            {
                // The previous model's controls are removed first so they don't stay on the
                // toolbar after the switch.
                if (Model != null)
                {
                    foreach (var button in Model.ToolbarItems)
                    {
                        MainToolBar.Items.Remove(button.Control);
                    }
                }

                DataContext = value;

                if (Model == null)
                {
                    return;
                }

                foreach (var button in Model.ToolbarItems)
                {
                    AddToolbarItem(button);
                }

                Model.ToolbarItems.CollectionChanged += OnToolbarItemsCollectionChanged;
            }
        }

        private void OnToolbarItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (e.OldItems != null)
            {
                foreach (IMapToolbarItem button in e.OldItems)
                {
                    MainToolBar.Items.Remove(button.Control);
                }
            }

            // All current controls are removed and then re-added, so the toolbar order always
            // follows the collection order after any insert, move or removal.
            foreach (var button in Model.ToolbarItems)
            {
                MainToolBar.Items.Remove(button.Control);
            }

            foreach (var button in Model.ToolbarItems)
            {
                AddToolbarItem(button);
            }
        }

        private void AddToolbarItem(IMapToolbarItem item)
        {
            // Items without a control have nothing to show and are skipped.
            if (item.Control == null)
            {
                return;
            }

            // A WPF element can have only one logical parent, so the control is detached from any
            // other RadToolBar before being added here.
            if (item.Control.Parent is RadToolBar)
            {
                ((RadToolBar)item.Control.Parent).Items.Remove(item.Control);
            }

            this.MainToolBar.Items.Add(item.Control);
        }

        /// <summary>
        /// Clears the toolbar of any controls.
        /// </summary>
        public void Clear()
        {
            // The toolbar is emptied before the model is closed; with no model, only the toolbar
            // is cleared.
            MainToolBar.Items.Clear();
            Model?.Close();
        }
    }
}
