using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Scout.Infrastructure.Client.Controls.CheckableTree
{
    /// <summary>
    /// The check-box tree of pickers and wizards: shows CheckableTreeItems (ItemsSource) with a
    /// check box each and their Items under them. SelectedItem can be set from code and binds
    /// both ways, unlike TreeView's own.
    /// </summary>
    public class CheckableTree : TreeView
    {
        public static readonly DependencyProperty SearchTextBoxEmptyTextProperty =
            DependencyProperty.Register("SearchTextBoxEmptyText", typeof(string), typeof(CheckableTree), new PropertyMetadata(string.Empty));

        public new static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(CheckableTree),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public CheckableTree()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding("DisplayText"));
            checkBox.SetBinding(ToolTipProperty, new Binding("ToolTipText"));
            checkBox.SetBinding(IsEnabledProperty, new Binding("IsEnabled"));

            ItemTemplate = new HierarchicalDataTemplate(typeof(CheckableTreeItem))
            {
                ItemsSource = new Binding("Items"),
                VisualTree = checkBox
            };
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

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            SelectedItem = e.NewValue;
        }
    }
}
