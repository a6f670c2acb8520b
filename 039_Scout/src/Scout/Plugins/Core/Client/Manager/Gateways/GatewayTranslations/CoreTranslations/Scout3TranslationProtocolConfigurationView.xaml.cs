/*
 * Code-behind for the protocol configuration editor view; ViewModel only reads and writes
 * DataContext, so the markup's bindings resolve against whatever view model is assigned.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
  public partial class Scout3TranslationProtocolConfigurationView : UserControl
  {
    /// <summary>
    /// Convertor protocol configuration view model.
    /// </summary>
    public Scout3TranslationProtocolConfigurationViewModel ViewModel
    {
      get
      {
        // Returns null when DataContext holds anything other than this view model type.
        return DataContext as Scout3TranslationProtocolConfigurationViewModel;
      }
      set
      {
        DataContext = value;
      }
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    public Scout3TranslationProtocolConfigurationView()
    {
      InitializeComponent();
    }
  }
}
