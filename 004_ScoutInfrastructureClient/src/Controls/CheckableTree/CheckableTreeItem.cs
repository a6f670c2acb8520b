using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Scout.Infrastructure.Client.Controls.CheckableTree
{
    /// <summary>
    /// A node of the check-box trees in pickers and wizards. Checking a node checks or unchecks
    /// all its children; a parent shows checked, unchecked or partly checked (null) after its
    /// children.
    /// </summary>
    public class CheckableTreeItem : ViewModelBase
    {
        private bool? _isChecked;
        private bool _isExpanded;
        private bool _isEnabled = true;
        private bool _isUpdatingFromChildren;
        private bool _isUpdatingChildren;

        public CheckableTreeItem(string displayText, object data, bool isChecked = false)
        {
            DisplayText = displayText;
            Data = data;
            _isChecked = isChecked;

            Items = new ObservableCollection<CheckableTreeItem>();
            Items.CollectionChanged += OnItemsChanged;
        }

        public string DisplayText { get; set; }

        public object Data { get; set; }

        public CheckableTreeItem Parent { get; private set; }

        public ObservableCollection<CheckableTreeItem> Items { get; }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));

                // A partial state is only ever computed from the children, never pushed down.
                if (value.HasValue && !_isUpdatingFromChildren)
                {
                    _isUpdatingChildren = true;
                    try
                    {
                        foreach (var item in Items.Where(item => item.IsEnabled))
                        {
                            item.IsChecked = value;
                        }
                    }
                    finally
                    {
                        _isUpdatingChildren = false;
                    }

                    // A disabled child keeps its state, which may leave this node partly checked.
                    UpdateFromChildren();
                }

                Parent?.UpdateFromChildren();
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        public override string ToString()
        {
            return DisplayText;
        }

        private void UpdateFromChildren()
        {
            if (Items.Count == 0 || _isUpdatingChildren)
            {
                return;
            }

            bool? state = Items[0].IsChecked;
            if (Items.Any(item => item.IsChecked != state))
            {
                state = null;
            }

            _isUpdatingFromChildren = true;
            try
            {
                IsChecked = state;
            }
            finally
            {
                _isUpdatingFromChildren = false;
            }
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var item in e.OldItems?.OfType<CheckableTreeItem>() ?? Enumerable.Empty<CheckableTreeItem>())
            {
                if (ReferenceEquals(item.Parent, this))
                {
                    item.Parent = null;
                }
            }

            foreach (var item in e.NewItems?.OfType<CheckableTreeItem>() ?? Enumerable.Empty<CheckableTreeItem>())
            {
                item.Parent = this;
            }

            // Items added to a checked node keep their own state; the node follows them.
            UpdateFromChildren();
        }
    }
}
