/*
 * Rebinds the identification grid once the control is loaded and then forces a layout pass. The
 * view model is the DataContext, exposed through a typed property.
 */
namespace Scout.Plugins.Core.Client.Explorer.Drivers {
    using System.Windows;

    using Scout.Infrastructure.Client.Explorer;
    using Scout.Plugins.Core.Client.Drivers;

    public partial class DriverIdentificationsDataView {
        public DriverIdentificationsDataView() {
            this.InitializeComponent();

            this.Loaded += this.DriverIdentificationsDataView_Loaded;
        }

        void DriverIdentificationsDataView_Loaded(object sender, RoutedEventArgs e) {
            this.IdentificationDataGrid.Rebind();

            // UpdateLayout runs a synchronous measure and arrange pass, so the grid is laid out
            // before the first render.
            this.IdentificationDataGrid.UpdateLayout();
        }

        public DriverIdentificationsViewModel ViewModel {
            // Returns null when the DataContext is unset or is some other type.
            get { return this.DataContext as DriverIdentificationsViewModel; }
            set { this.DataContext = value; }
        }
    }
}
