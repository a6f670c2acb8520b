using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayTranslations.CoreTranslations
{
  /// <summary>
  /// Convertor channel configuration view.
  /// </summary>
  public partial class Scout3TranslationChannelConfigurationView : UserControl
  {
    /// <summary>
    /// Convertor channel configuration view model.
    /// </summary>
    public Scout3TranslationChannelConfigurationViewModel ViewModel
    {
      get
      {
        // Returns null when the data context is not this view model, including when it was
        // inherited from a parent element.
        return DataContext as Scout3TranslationChannelConfigurationViewModel;
      }
      set
      {
        // Setting the data context makes the view model the binding source for the view's markup.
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
