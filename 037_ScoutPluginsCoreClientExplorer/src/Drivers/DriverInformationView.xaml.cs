/*
 * Code-behind for the driver information view; it loads its markup and exposes its DataContext as
 * a typed view model.
 */
namespace Scout.Plugins.Core.Client.Explorer.Drivers {
    public partial class DriverInformationView {
        public DriverInformationView() {
            this.InitializeComponent();
        }

        public DriverInformationViewModel ViewModel {
            get { return this.DataContext as DriverInformationViewModel; }
            set { this.DataContext = value; }
        }
    }
}
