using System.Windows;
using JetBrains.Annotations;
using Scout.Plugins.Core.Platform2.Gateways;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    /// <summary>
    /// Interaction logic for P2GatewayInstanceView.xaml
    /// </summary>
    public partial class P2GatewayInstanceView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewayInstanceView"/> class.
        /// </summary>
        public P2GatewayInstanceView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The view model.
        /// </summary>
        public P2GatewayInstanceViewModel Model
        {
            // Model reads DataContext, so it is null until a P2GatewayInstanceViewModel is
            // assigned.
            get => DataContext as P2GatewayInstanceViewModel;
            set => DataContext = value;
        }
    }
}
