/*
 * Keeps the navigation tree's selected item in step with the ViewController. Choosing an item,
 * either by setting SelectedItem or through an item's Selecting event, calls
 * ViewController.Navigate. A Navigated event from the controller only updates the stored selection
 * and raises the change notification. The handlers are attached to items added to the controller's
 * panel collection and to every nested Children collection, and they are detached again when those
 * items are removed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Manager;
using Scout.Infrastructure.Client.Manager.Navigation;

namespace Scout.Manager.Navigation
{
    public class NavigationViewModel : ViewModelBase
    {
        private readonly ViewController viewController;
        public ObservableCollection<NavigationPanelItem> NavigationItems
        {
            get { return viewController.NavigationPanelItems; }
        }

        private NavigationPanelItem selectedItem;

        public NavigationViewModel(ViewController viewController)
        {
            this.viewController = viewController;
            viewController.NavigationPanelItems.CollectionChanged += NavigationPanelItemsCollectionChanged;
            viewController.Navigated += ViewControllerNavigated;
            // The field starts as null, so a non-null controller selection passes the setter's
            // guard and is sent to Navigate once during construction.
            SelectedItem = viewController.SelectedItem;
        }

        private void ViewControllerNavigated(object sender, NavigatedEventArgs e)
        {
            // This writes the field directly and skips the setter, so a navigation started by the
            // controller is not passed back to Navigate again.
            selectedItem = e.NewValue;
            RaisePropertyChanged("SelectedItem");
        }

        public NavigationPanelItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // A null value, including a sender that is not a NavigationPanelItem, is ignored.
                // Reselecting the current item does nothing, so no extra navigation happens.
                if ((value == null) || (selectedItem == value))
                    return;

                selectedItem = value;
                viewController.Navigate(selectedItem);
                RaisePropertyChanged("SelectedItem");
            }
        }

        private void NavigationPanelItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals are handled before additions, so in a Replace the old item's handlers are
            // detached before the new item's handlers are attached.
            if (e.OldItems != null)
                RecursivelyProcessOldItems(e.OldItems.OfType<NavigationPanelItem>());

            if (e.NewItems != null)
                RecursivelyProcessNewItems(e.NewItems.OfType<NavigationPanelItem>());
        }

        private void RecursivelyProcessNewItems(IEnumerable<NavigationPanelItem> newItems)
        {
            foreach (var item in newItems)
            {
                // Removing the handler before adding it keeps one subscription per item, even when
                // the same item is added twice.
                item.Selecting -= NavigationPanelItemSelecting;
                item.Selecting += NavigationPanelItemSelecting;
                if (item.Children != null)
                {
                    RecursivelyProcessNewItems(item.Children);
                    // The same handler watches every Children collection, so items added or
                    // removed at any depth are handled in the same way as top-level items.
                    item.Children.CollectionChanged -= NavigationPanelItemsCollectionChanged;
                    item.Children.CollectionChanged += NavigationPanelItemsCollectionChanged;
                }
            }
        }

        private void RecursivelyProcessOldItems(IEnumerable<NavigationPanelItem> oldItems)
        {
            foreach (var item in oldItems)
            {
                item.Selecting -= NavigationPanelItemSelecting;
                if (item.Children != null)
                {
                    // The whole subtree is unhooked, so removed descendants stop calling Navigate.
                    RecursivelyProcessOldItems(item.Children);
                    item.Children.CollectionChanged -= NavigationPanelItemsCollectionChanged;
                }
            }
        }

        void NavigationPanelItemSelecting(object sender, System.EventArgs e)
        {
            SelectedItem = sender as NavigationPanelItem;
        }
    }
}
