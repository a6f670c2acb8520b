using System.Windows;
using System.Windows.Controls;

namespace Scout.Infrastructure.Client.Controls.CheckableTree
{
    /// <summary>
    /// The tree of <see cref="CheckableTreeItem"/>s in the binding wizards, with a search box
    /// whose placeholder text the page sets.
    /// </summary>
    public class CheckableTree : TreeView
    {
        public static readonly DependencyProperty SearchTextBoxEmptyTextProperty =
            DependencyProperty.Register("SearchTextBoxEmptyText", typeof(string), typeof(CheckableTree), new PropertyMetadata(string.Empty));

        public string SearchTextBoxEmptyText
        {
            get { return (string)GetValue(SearchTextBoxEmptyTextProperty); }
            set { SetValue(SearchTextBoxEmptyTextProperty, value); }
        }
    }
}
