/*
 * WPF control for GelixLite settings whose ViewModel property is a typed view of DataContext, so
 * assigning it sets what the XAML bindings read.
 */
namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.GelixLite
{
    using System.Windows;
    using System.Windows.Controls;

    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    public partial class GelixLiteProtocolConfigurationView : UserControl
    {
        #region Constructors...

        //==========================================================================
        public GelixLiteProtocolConfigurationView()
        {
            // Loads the control's XAML, which creates the bindings to the view model.
            InitializeComponent();
        }
        #endregion
        //==========================================================================

        #region Свойства...
        //==========================================================================
        public GelixLiteProtocolConfigurationViewModel ViewModel
        {
            // Null whenever DataContext is not a GelixLite view model, for example when it is
            // inherited from a parent.
            get { return DataContext as GelixLiteProtocolConfigurationViewModel; }
            set { DataContext = value; }
        }
        #endregion
        //==========================================================================
    }
}
