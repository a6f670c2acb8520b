/*
 * Keeps a Telerik RadToolBar's items in step with the ToolbarItems collection of a
 * MapToolbarViewModel. Setting Model stops listening to the old model, removes its controls, sets
 * DataContext, appends the new model's controls and then listens to CollectionChanged, so later
 * additions and removals are mirrored. New items are placed relative to the controls declared in
 * XAML, and the screenshot button is moved back to the end. Clear empties the toolbar and calls
 * the model's Close, which detaches it from the maps controller events.
 */
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Plugins.Map.Client.MapToolbar;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Map.MapSettings.MapToolbar
{

    /// <summary>
    /// Interaction logic for MapToolbarView.xaml
    /// </summary>
    public partial class MapToolbarView
    {
        /// <summary>
        /// Count of items declared in XAML. It is read right after InitializeComponent and is used
        /// as the base offset when inserting new item controls.
        /// </summary>
        private readonly int _defaultItemsCount;

        public MapToolbarView()
        {
            InitializeComponent();
            DataContextChanged += MapToolbarView_DataContextChanged;
            _defaultItemsCount = MainToolBar.Items.Count;
        }

        private void MapToolbarView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any DataContext that is not a MapToolbarViewModel, including one inherited from a
            // parent element, is reset to null. This way the Model getter only ever returns a real
            // view model or null.
            if (!(e.NewValue is MapToolbarViewModel))
            {
                DataContext = null;
            }
        }

        public MapToolbarViewModel Model
        {
            get { return DataContext as MapToolbarViewModel; }

            set
            {
                // The old model is detached before DataContext changes. Otherwise it would keep
                // pushing its collection changes into this toolbar.
                if (Model != null)
                {
                    Model.ToolbarItems.CollectionChanged -= OnToolbarItemsCollectionChanged;
                    foreach (var itemToRemove in Model.ToolbarItems)
                    {
                        MainToolBar.Items.Remove(itemToRemove.Control);
                    }
                }

                DataContext = value;

                if (Model == null)
                {
                    return;
                }

                // Existing items are added with Add, so they land after all controls already on
                // the toolbar.
                foreach (var item in Model.ToolbarItems)
                {
                    AddToolbarItem(item);
                }

                // The subscription comes after the existing items are copied, so none of them is
                // added twice.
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
                foreach (var item in e.OldItems.OfType<IMapToolbarItem>())
                {
                    MainToolBar.Items.Remove(item.Control);
                }
            }

            // A Remove event carries only OldItems, so it stops here. It does not move the
            // screenshot button.
            if (e.NewItems == null)
            {
                return;
            }

            // The screenshot button is taken out so it can be re-added last, after the new
            // controls are inserted.
            if (MainToolBar.Items.Contains(CreateScreenShotButton))
            {
                MainToolBar.Items.Remove(CreateScreenShotButton);
            }
            foreach (var item in e.NewItems.OfType<IMapToolbarItem>())
            {
                // The position is counted from the XAML item count. For example, with
                // _defaultItemsCount 3 and NewStartingIndex 2, the control goes to index 4.
                MainToolBar.Items.Insert(_defaultItemsCount - 1 + e.NewStartingIndex, item.Control);
            }

            MainToolBar.Items.Add(CreateScreenShotButton);

        }
        private void AddToolbarItem(IMapToolbarItem item)
        {
            if (item.Control == null)
            {
                return;
            }

            // An element can belong to only one parent's Items. It is detached from any other
            // RadToolBar before being added here.
            if (item.Control.Parent is RadToolBar)
            {
                ((RadToolBar)item.Control.Parent).Items.Remove(item.Control);
            }

            MainToolBar.Items.Add(item.Control);
            
        }
        
        /// <summary>
        /// This removes the XAML-declared controls as well as the item controls.
        /// </summary>
        public void Clear()
        {
            MainToolBar.Items.Clear();
            if (Model != null)
            {
                Model.Close();
            }
        }
    }
}
