/*
 * Code-behind for a unit list control whose Model property wraps DataContext and clears the
 * UnitsListBox items before a new model is assigned.
 */
namespace Scout.Explorer.Modules.Units
{
    using System.Windows.Controls;

    public partial class GroupListView : UserControl
    {
        public GroupListView()
        {
            InitializeComponent();
        }

        public GroupListViewModel Model
        {
            get => this.DataContext as GroupListViewModel;
            set
            {
                UnitsListBox.Items.Clear();
                this.DataContext = value;
            }
        }
    }
}
