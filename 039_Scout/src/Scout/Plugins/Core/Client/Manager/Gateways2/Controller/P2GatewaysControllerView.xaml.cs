using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Controller
{
    /// <summary>
    /// Interaction logic for P2GatewaysControllerView.xaml
    /// </summary>
    public partial class P2GatewaysControllerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewaysControllerView"/> class.
        /// </summary>
        public P2GatewaysControllerView()
        {
            InitializeComponent();
            // Row activation (double-click or Enter on a row) runs the open command; it goes
            // through the view model so the command's CanExecute still decides.
            gridView.RowActivated += GridRowActivated;
        }

        private void GridRowActivated(object sender, RowEventArgs e)
        {
            // DataContext may not be a P2GatewaysControllerViewModel yet, so a null Model means
            // nothing is opened.
            if (Model != null && Model.OpenCommand.CanExecute())
            {
                Model.OpenCommand.Execute();
            }
        }

        /// Use this, instead of using gridView.CurrentRow directly, because it is not yet
        /// set when we get PreviewMouseDown of right button.
        private void GridViewPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only right-button presses move the selection; left clicks are left to the grid's own
            // handling.
            if (e.RightButton != System.Windows.Input.MouseButtonState.Pressed)
                return;

            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
                return;

            // The clicked element inherits the row's item as DataContext; clicks on headers or
            // empty space carry no item and are ignored.
            var row = originalSource.DataContext as Gateways.P2GatewayViewModel;
            if (row == null)
                return;

            if (Model == null)
                return;

            // Selecting the row under the cursor first lets a context menu act on the row that was
            // right-clicked.
            gridView.SelectedItem = row;
        }

        /// <summary>
        /// The view model.
        /// </summary>
        internal P2GatewaysControllerViewModel Model
        {
            // Model is a typed view of DataContext, so setting DataContext elsewhere changes what
            // Model returns.
            get { return DataContext as P2GatewaysControllerViewModel; }
            set { DataContext = value; }
        }
    }
}
