using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations.ScoutOpen2
{
  /// <summary>
  /// Convertor channel configuration view.
  /// </summary>
  public partial class Scout3TranslationChannelConfigurationView : UserControl
  {
    /// <summary>
    /// Convertor channel configuration view model.
    /// </summary>
    public ScoutOpen2TranslationChannelConfigurationViewModel ViewModel
    {
      get
      {
        // Returns null when the data context is not the ScoutOpen2 view model, including when it
        // was inherited from a parent element.
        return DataContext as ScoutOpen2TranslationChannelConfigurationViewModel;
      }
      set
      {
        // The class shares its name with the Scout3 view but binds the ScoutOpen2 channel view
        // model.
        DataContext = value;
      }
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Scout3TranslationChannelConfigurationView()
    {
      InitializeComponent();
    }
  }
}
