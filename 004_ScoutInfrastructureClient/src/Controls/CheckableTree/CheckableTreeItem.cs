using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Scout.Infrastructure.Client.Controls.CheckableTree
{
    /// <summary>
    /// A node of the check-box trees in pickers and wizards. Checking a node checks or unchecks
    /// all its children; a node shows checked, unchecked or partly checked (null) after its
    /// children. A node may hang under several parents (e.g. a unit in two groups).
    /// </summary>
    public class CheckableTreeItem : ViewModelBase
    {
        private bool? _isChecked;
        private bool _isExpanded;
        private bool _isEnabled = true;
        private bool _isUpdatingFromChildren;
        private bool _isUpdatingChildren;
        private List<CheckableTreeItem> _mediator;

        public CheckableTreeItem(string displayText)
            : this(displayText, null)
        {
        }

        public CheckableTreeItem(string displayText, object data, bool isSingle = false)
        {
            DisplayText = displayText;
            Data = data;
            IsSingle = isSingle;

            _mediator = new List<CheckableTreeItem> { this };
            Parents = new ObservableCollection<CheckableTreeItem>();
            Items = new ObservableCollection<CheckableTreeItem>();
            Items.CollectionChanged += OnItemsChanged;
        }

        public CheckableTreeItem(string displayText, object data, bool isSingle, bool isChecked)
            : this(displayText, data, isSingle)
        {
            _isChecked = isChecked;
        }

        public CheckableTreeItem(string displayText, object data, IEnumerable<CheckableTreeItem> items, bool isSingle)
            : this(displayText, data, isSingle)
        {
            foreach (var item in items ?? Enumerable.Empty<CheckableTreeItem>())
            {
                if (item != null)
                {
                    Items.Add(item);
                }
            }
        }

        public string DisplayText { get; set; }

        public object Data { get; set; }

        /// <summary>
        /// Marks an item that stands for one object rather than a group of them.
        /// </summary>
        public bool IsSingle { get; }

        public string ToolTipText { get; set; }

        public ObservableCollection<CheckableTreeItem> Parents { get; }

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

                // The copies of the same object elsewhere in the tree follow this one.
                foreach (var copy in _mediator.Where(item => !ReferenceEquals(item, this)).ToList())
                {
                    copy.IsChecked = value;
                }

                foreach (var parent in Parents.ToList())
                {
                    parent.UpdateFromChildren();
                }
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

        /// <summary>
        /// What ties this item to its copies; hand it to Mediate of another copy.
        /// </summary>
        public object GetMediator()
        {
            return _mediator;
        }

        /// <summary>
        /// Joins the copies of the same object (e.g. a unit shown in two groups), so that checking
        /// one checks them all. The item takes the state of the copies it joins.
        /// </summary>
        public void Mediate(object mediator)
        {
            if (!(mediator is List<CheckableTreeItem> items) || ReferenceEquals(items, _mediator))
            {
                return;
            }

            _mediator.Remove(this);
            _mediator = items;
            _mediator.Add(this);

            var state = _mediator.First().IsChecked;
            if (state != IsChecked)
            {
                IsChecked = state;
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
                item.Parents.Remove(this);
            }

            foreach (var item in e.NewItems?.OfType<CheckableTreeItem>() ?? Enumerable.Empty<CheckableTreeItem>())
            {
                if (!item.Parents.Contains(this))
                {
                    item.Parents.Add(this);
                }
            }

            // Items added to a node keep their own state; the node follows them.
            UpdateFromChildren();
        }
    }
}
