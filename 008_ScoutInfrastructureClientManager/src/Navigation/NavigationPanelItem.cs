/*
 * Models one node of the navigation tree. Each node carries an identity and a ParentGuid naming
 * the node it belongs under. It also holds display text, an icon, a sort Order, a command and its
 * own child nodes. Changes to the identity and display properties are announced through
 * INotifyPropertyChanged so a bound view refreshes, while Select lets outside code raise Selecting
 * on demand.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Scout.Infrastructure.Client.Manager.Navigation
{
    public class NavigationPanelItem : INotifyPropertyChanged
    {
        private Guid _id;
        private Guid _parentGuid;
        private string _name;
        private string _description;
        private ImageSource _icon;
        /// <summary>
        /// Created once in the constructor and never replaced, so bindings to Children stay
        /// attached to the same collection for the item's lifetime.
        /// </summary>
        private readonly ObservableCollection<NavigationPanelItem> _children;
        
        public NavigationPanelItem()
        {
            _children = new ObservableCollection<NavigationPanelItem>();
        }

        /// <summary>
        /// External event that is raised when the item has started being selected on the navigation pane.
        /// </summary>
        public event EventHandler Selecting;

        public Guid Id
        {
            get { return _id; }
            // Like the other notifying setters here, this raises PropertyChanged on every
            // assignment, even when the new value equals the old one.
            set
            {
                _id = value;
                RaisePropertyChanged("Id");
            }
        }
        public Guid ParentGuid
        {
            get { return _parentGuid; }
            set
            {
                _parentGuid = value;
                RaisePropertyChanged("ParentGuid");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Specifies the relative order of a item, items with lower values are displayed first.
        /// </summary>
        public int Order { get; set; }

        public ImageSource Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }

        /// <summary>
        /// Command and Order are plain auto-properties that raise no PropertyChanged, so a bound
        /// view does not see later changes to them.
        /// </summary>
        public ICommand Command { get; set; }

        public ObservableCollection<NavigationPanelItem> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Signals to the item that the navigation has started.
        /// </summary>
        public void Select()
        {
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a NullReferenceException.
            var selecting = Selecting;
            if (selecting != null)
            {
                selecting(this, EventArgs.Empty);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
