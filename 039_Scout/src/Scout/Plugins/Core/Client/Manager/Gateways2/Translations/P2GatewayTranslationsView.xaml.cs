/*
 * Code-behind for the translations view. Model reads and writes DataContext, and returns null when
 * DataContext holds any other type.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.Translations
{
    public partial class P2GatewayTranslationsView : UserControl
    {
        public P2GatewayTranslationsViewModel Model
        {
            get { return DataContext as P2GatewayTranslationsViewModel; }
            set { DataContext = value; }
        }

        public P2GatewayTranslationsView()
        {
            InitializeComponent();
        }
    }
}
