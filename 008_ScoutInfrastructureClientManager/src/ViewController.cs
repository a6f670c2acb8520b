/*
 * Holds the single shared navigation state of the client: the tree of navigation items, the
 * selected item, the main view and the status messages. Items are placed into the tree by
 * ParentGuid and Order as they are added. Navigate changes the selection and runs the chosen
 * item's command, raising Navigating before and Navigated after. Changes a view binds to are
 * announced through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Scout.Infrastructure.Client.Manager.Navigation;

namespace Scout.Infrastructure.Client.Manager
{
    public class ViewController : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy in thread-safe mode builds the one instance on first access to Instance, and the
        /// private constructor allows no other.
        /// </summary>
        private static readonly Lazy<ViewController> InstanceFactory = new Lazy<ViewController>(() => new ViewController(), true);
        private NavigationPanelItem _selectedItem;
        private FrameworkElement _mainView;
        
        public event EventHandler<NavigatingEventArgs> Navigating;
        public event EventHandler<NavigatedEventArgs> Navigated;

        public static ViewController Instance
        {
            get
            {
                return InstanceFactory.Value;
            }
        }   

        public void Navigate(NavigationPanelItem item)
        {
            // Comparison is by reference, so navigating to the item already selected raises no
            // events and does not rerun its command.
            if (item == SelectedItem)
            {
                return;
            }

            var navigating = Navigating;
            if (navigating != null)
            {
                // Both events are raised with a null sender, so handlers get the old and new items
                // only through the event args.
                navigating(null, new NavigatingEventArgs(SelectedItem, item));
            }

            SelectedItem = item;

            //execute item command
            if (SelectedItem != null)
            {
                var command = SelectedItem.Command;
                // The command runs with a null parameter and only when CanExecute(null) allows it;
                // a null item clears the selection and runs nothing but still raises Navigated.
                if (command != null && command.CanExecute(null))
                    command.Execute(null);
            }

            var navigated = Navigated;
            if (navigated != null)
            {
                navigated(null, new NavigatedEventArgs(item));
            }
        }

        /// <summary>
        /// Gets the currently selected item in the navigation panel.
        /// </summary>
        public NavigationPanelItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Assigning the same reference again raises nothing; setting this property
                // directly skips the Navigating and Navigated events and the item's command, which
                // only Navigate runs.
                if (_selectedItem == value)
                {
                    return;
                }

                _selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }

        private ViewController()
        {
            NavigationPanelItems = new ObservableCollection<NavigationPanelItem>();
        }

        /// <summary>
        /// Status messages collection
        /// </summary>
        public IReadOnlyCollection<string> Status 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Gets the collection of navigation items.
        /// </summary>
        public ObservableCollection<NavigationPanelItem> NavigationPanelItems
        {
            get; 
            private set;   
        }

        /// <summary>
        /// Gets the current Main View.
        /// </summary>
        public FrameworkElement MainView
        {
            get
            {
                return _mainView;
            }
            private set
            {
                _mainView = value;
                RaisePropertyChanged("MainView");
            }
        }

        /// <summary>
        /// Displays the specified main view.  If a NavigationItem is provided, it is navigated to first.
        /// </summary>
        public void ShowMainView(Control view, NavigationPanelItem navigationItem = null)
        {
            // Navigating first lets the events and the item's command run before MainView switches
            // to the new view; a null view clears the main view.
            if (navigationItem != null)
            {
                Navigate(navigationItem);
            }

            if (view != null)
            {
                view.Background = Brushes.White;
            }

            MainView = view;
        }

        public void AddNavigationItem(NavigationPanelItem item)
        {
            if (item == null)
                return;
            // Removing first keeps an item that is added again under the same ParentGuid from
            // appearing twice among its siblings.
            RemoveNavigationItem(item);
            
            NavigationPanelItem parentNode = FindNode(NavigationPanelItems, item.ParentGuid);
            // When no node in the tree has the item's ParentGuid as its Id, the item goes into the
            // root list.
            ObservableCollection<NavigationPanelItem> navNodes = parentNode != null ? parentNode.Children : NavigationPanelItems;

            // The index counts siblings whose Order is less than or equal to the item's, so in a
            // sorted list the item lands after equal Orders. For example, sibling Orders 1, 3, 3,
            // 5 and a new Order of 3 give index 3, just before the 5.
            int index =navNodes.Count(i => i.Order <= item.Order);
            navNodes.Insert(index, item);

            // Root items added before this parent are moved under it; only the root list is
            // searched. Reversing and then inserting each at 0 puts them at the front of the
            // children in their original order, without regard to Order.
            var orphaned = NavigationPanelItems.Where(i => i.ParentGuid == item.Id).Reverse().ToList();
            orphaned.ForEach(child => NavigationPanelItems.Remove(child));
            orphaned.ForEach(child => item.Children.Insert(0, child));
        }

        static NavigationPanelItem FindNode(IEnumerable<NavigationPanelItem> roots, Guid parentGuid)
        {
            // Depth-first search that checks each node before its descendants and returns the
            // first node whose Id matches, or null when none does.
            foreach (NavigationPanelItem root in roots)
            {
                if (root.Id == parentGuid)
                    return root;

                foreach (NavigationPanelItem child in root.Children)
                {
                    NavigationPanelItem node = FindNode(new List<NavigationPanelItem> { child }, parentGuid);

                    if (node != null)
                        return node;
                }
            }

            return null;
        }

        public void RemoveNavigationItem(NavigationPanelItem item)
        {
            if (item == null)
                return;

            if (NavigationPanelItems.Contains(item))
            {
                NavigationPanelItems.Remove(item);
            }

            // The parent is found through the item's current ParentGuid, so the item leaves only
            // that node's children, taking its own children with it.
            NavigationPanelItem parentNode = FindNode(NavigationPanelItems, item.ParentGuid);
            if (parentNode != null)
            {
                parentNode.Children.Remove(item);
            }
        }

        public void ClearNavigation()
        {
            // Only the root list is cleared; SelectedItem, MainView and Status keep their values.
            NavigationPanelItems.Clear();
        }

        /// <summary>
        /// Sets the status messages.
        /// </summary>
        public void SetStatus(IReadOnlyCollection<string> status)
        {
            // Status is null until first set; the caller's collection reference is stored and the
            // change is announced for the whole property.
            Status = status;
            RaisePropertyChanged("Status");
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class NavigatingEventArgs : EventArgs
    {
        public NavigationPanelItem OldValue { get; private set; }
        public NavigationPanelItem NewValue { get; private set; }

        public NavigatingEventArgs(NavigationPanelItem oldItem, NavigationPanelItem newItem)
        {
            OldValue = oldItem;
            NewValue = newItem;
        }
    }

    public class NavigatedEventArgs : EventArgs
    {
        public NavigationPanelItem NewValue { get; private set; }

        public NavigatedEventArgs(NavigationPanelItem newItem)
        {
            NewValue = newItem;
        }
    }
}
