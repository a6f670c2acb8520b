using System.CodeDom.Compiler;
using System.Windows.Controls;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Plugins.Core.Client.Manager.Gateways.Gateways2.Ports
{
    /// <summary>
    /// Port edit view.
    /// </summary>
    public partial class P2GatewayPortEditView : UserControl, IDialogView
    {
        #region + Constructors and Destructor +

        /// <summary>
        /// Initializes a new instance of the see <see cref="P2GatewayPortEditView" /> class.
        /// </summary>
        public P2GatewayPortEditView()
        {
            // Builds the XAML tree first, so the drop-down exists before anything else runs.
            InitializeComponent();

            // ViewSettings is assigned only here, so the hidden line applies for the whole life of
            // this view; the dialog host reads it through IDialogView.
            ViewSettings = new DialogViewSetttings()
            {
                IsScoutLineVisible = false
            };
        }

        #endregion

        #region + Properties +

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public P2GatewayPortEditViewModel Model
        {
            // Returns null when the DataContext is unset or holds another type, so callers must
            // check the result.
            get { return DataContext as P2GatewayPortEditViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Gets the view settings.
        /// </summary>
        public DialogViewSetttings ViewSettings { get; }

        #endregion
    }
}
