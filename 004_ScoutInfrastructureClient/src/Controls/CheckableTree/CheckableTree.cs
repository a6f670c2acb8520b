using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Scout.Infrastructure.Client.Controls.CheckableTree
{
    /// <summary>
    /// The check-box tree of pickers and wizards. Views place it without bindings, so it takes
    /// Items, SelectedItem and SelectedItems from the view model in its DataContext; SelectedItems
    /// are the checked items, refreshed whenever a box is clicked.
    /// </summary>
    public class CheckableTree : TreeView
    {
        public static new readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(CheckableTree),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty SearchTextBoxEmptyTextProperty =
            DependencyProperty.Register("SearchTextBoxEmptyText", typeof(string), typeof(CheckableTree), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(CheckableTreeItem[]), typeof(CheckableTree),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public CheckableTree()
        {
            ItemTemplate = CreateItemTemplate();
            ItemContainerStyle = CreateItemContainerStyle();

            SetBinding(ItemsSourceProperty, new Binding("Items"));
            SetBinding(SelectedItemProperty, new Binding("SelectedItem") { Mode = BindingMode.TwoWay });
            SetBinding(SelectedItemsProperty, new Binding("SelectedItems") { Mode = BindingMode.TwoWay });

            SelectedItemChanged += (s, e) => SelectedItem = e.NewValue;
            AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((s, e) => UpdateSelectedItems()));
        }

        /// <summary>
        /// The text shown in the empty search box.
        /// </summary>
        public string SearchTextBoxEmptyText
        {
            get { return (string)GetValue(SearchTextBoxEmptyTextProperty); }
            set { SetValue(SearchTextBoxEmptyTextProperty, value); }
        }

        public new object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public CheckableTreeItem[] SelectedItems
        {
            get { return (CheckableTreeItem[])GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// A selection set from outside (e.g. the stored targets of a wizard) brings its item into view.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is CheckableTreeItem item)
            {
                foreach (var parent in item.Parents)
                {
                    parent.IsExpanded = true;
                }
            }
        }

        private void UpdateSelectedItems()
        {
            var items = new List<CheckableTreeItem>();
            Collect(ItemsSource?.OfType<CheckableTreeItem>(), items);
            SelectedItems = items.Where(item => item.IsChecked == true).ToArray();
        }

        private static void Collect(IEnumerable<CheckableTreeItem> items, List<CheckableTreeItem> result)
        {
            foreach (var item in items ?? Enumerable.Empty<CheckableTreeItem>())
            {
                if (!result.Contains(item))
                {
                    result.Add(item);
                    Collect(item.Items, result);
                }
            }
        }

        private static HierarchicalDataTemplate CreateItemTemplate()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(CheckableTreeItem.IsChecked)) { Mode = BindingMode.TwoWay });
            checkBox.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(CheckableTreeItem.IsEnabled)));
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CheckableTreeItem.DisplayText)));
            checkBox.SetBinding(FrameworkElement.ToolTipProperty, new Binding(nameof(CheckableTreeItem.ToolTipText)));

            return new HierarchicalDataTemplate(typeof(CheckableTreeItem))
            {
                ItemsSource = new Binding(nameof(CheckableTreeItem.Items)),
                VisualTree = checkBox,
            };
        }

        private static Style CreateItemContainerStyle()
        {
            var style = new Style(typeof(TreeViewItem));
            style.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding(nameof(CheckableTreeItem.IsExpanded)) { Mode = BindingMode.TwoWay }));
            return style;
        }
    }
}
