/*
 * Code-behind for the extensions license editing control. Its ViewModel property is stored as the
 * control's DataContext, so setting it binds the XAML to that view model.
 */
using System.Windows.Controls;
using System.Runtime.CompilerServices;
namespace Scout.CoreLicenses.Client.Configuration.ExtensionConfiruration
{
    public partial class ExtensionsLicenseConfigurationView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExtensionsLicenseConfigurationView()
        {
            InitializeComponent();
        }

        public ExtensionsLicenseConfigurationViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as ExtensionsLicenseConfigurationViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }
    }
}
