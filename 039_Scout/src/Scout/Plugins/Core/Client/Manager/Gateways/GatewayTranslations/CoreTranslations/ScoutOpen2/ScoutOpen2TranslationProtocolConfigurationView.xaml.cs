/*
 * Code-behind for the ScoutOpen2 settings view. Its ViewModel property is only a typed wrapper
 * over DataContext, which the editor sets right after construction.
 */
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
    /// <summary>
    /// Логика взаимодействия для ScoutOpen2TranslationProtocolConfigurationView.xaml
    /// </summary>
    public partial class ScoutOpen2TranslationProtocolConfigurationView : UserControl
    {
        public ScoutOpen2TranslationProtocolConfigurationViewModel ViewModel
        {
            // Null when DataContext holds another type.
            get { return DataContext as ScoutOpen2TranslationProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }
        
        public ScoutOpen2TranslationProtocolConfigurationView()
        {
            InitializeComponent();
        }
    }
}
