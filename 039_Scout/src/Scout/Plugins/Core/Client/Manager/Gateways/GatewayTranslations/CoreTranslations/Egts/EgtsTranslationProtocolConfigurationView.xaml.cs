/*
 * Code-behind for the EGTS settings view. The view model is held only as the DataContext, so XAML
 * bindings resolve against it.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.Egts
{
    /// <summary>
    /// Логика взаимодействия для EgtsTranslationProtocolConfigurationView.xaml
    /// </summary>
    public partial class EgtsTranslationProtocolConfigurationView : UserControl
    {
        public EgtsTranslationProtocolConfigurationViewModel ViewModel
        {
            // Returns null if the DataContext holds another type.
            get { return DataContext as EgtsTranslationProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }
        
        public EgtsTranslationProtocolConfigurationView()
        {
            InitializeComponent();
        }
    }
}
