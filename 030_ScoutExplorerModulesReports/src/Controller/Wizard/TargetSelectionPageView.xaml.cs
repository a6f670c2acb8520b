using System.Linq;
using System.Windows;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    public partial class TargetSelectionPageView
    {
        public TargetSelectionPageView()
        {
            InitializeComponent();
        }

        public TargetSelectionPageViewModel Model
        {
            get { return DataContext as TargetSelectionPageViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Workaround for Checkable Tree initial state which must be propagated via SelectedItem property to decision select/deselect tree list items
        /// </summary>
        private void _checkableTree_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_checkableTree == null)
            {
                return;
            }

            // Sets SelectedItem after the tree has loaded so it applies the stored selection to
            // its items. With no targets selected it is set to null.
            _checkableTree.SelectedItem = Model?.SelectedTargets?.FirstOrDefault();
        }
    }
}
