using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Platform2.Gateways;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    /// <summary>
    /// Interaction logic for P2GatewayInstanceEditView.xaml
    /// </summary>
    public partial class P2GatewayInstanceEditView : System.Windows.Controls.UserControl, IDialogView
    {
        /// <summary>
        /// Settings are built once per view and the same object is returned each time.
        /// </summary>
        private readonly DialogViewSetttings _viewSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="P2GatewayInstanceEditView"/> class.
        /// </summary>
        public P2GatewayInstanceEditView()
        {
            InitializeComponent();
            // Hides the dialog's line for this dialog; other dialog settings keep their defaults.
            _viewSettings = new DialogViewSetttings { IsScoutLineVisible = false };
        }


        /// <summary>
        /// The view model.
        /// </summary>
        public P2GatewayInstanceEditViewModel Model
        {
            get => DataContext as P2GatewayInstanceEditViewModel;
            set => DataContext = value;
        }

        /// <inheritdoc />
        public DialogViewSetttings ViewSettings => _viewSettings;

        /// <summary>
        /// A password box cannot be bound, so its text is handed to the view model here.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Model != null)
                Model.Password = ((System.Windows.Controls.PasswordBox)sender).Password;
        }
    }
}
