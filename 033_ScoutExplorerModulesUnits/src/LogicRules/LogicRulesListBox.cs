/*
 * Keeps the list from losing its selection when items are removed or cleared. The last real
 * selected index is remembered, and if a removal or reset leaves nothing selected, that index is
 * restored, clamped to the last item.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Units.LogicRules
{
    public sealed class LogicRulesListBox : ListBox
    {
        private int _lastSelectedIndex;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new LogicRulesListBoxItem();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var scrollViewer = this.GetChildOfType<ScrollViewer>();
            if (scrollViewer != null)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            }

            SelectionChanged += OnSelectionChanged;
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Reset)
                return;

            if (SelectedIndex != -1)
                return;

            // Example: with index 4 remembered and three items left, index 2 is selected. With no
            // items left, Count - 1 is -1, so the list stays unselected.
            SelectedIndex = _lastSelectedIndex < Items.Count ? _lastSelectedIndex : Items.Count - 1;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only real selections are stored, so the -1 seen while the selected item is removed
            // doesn't overwrite the index to restore.
            if (SelectedIndex != -1)
                _lastSelectedIndex = SelectedIndex;
        }
    }
}
