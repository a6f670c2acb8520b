/*
 * WPF control for EGTS settings whose ViewModel property is a typed view of DataContext, so
 * assigning it sets what the XAML bindings read.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Egts
{
    using System.Windows;
    using System.Windows.Controls;

    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public partial class EgtsProtocolConfigurationView : UserControl
    {
        #region Constructors...

        //==========================================================================
        public EgtsProtocolConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
        //==========================================================================

        #region Properties...

        public EgtsProtocolConfigurationViewModel ViewModel
        {
            // Null whenever DataContext holds something else, including a value inherited from a
            // parent element.
            get { return DataContext as EgtsProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }

        #endregion
    }
}
