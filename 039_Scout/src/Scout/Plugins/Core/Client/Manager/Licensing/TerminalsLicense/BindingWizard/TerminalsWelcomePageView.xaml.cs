/*
 * Code-behind for the terminals welcome page. It loads the XAML in its constructor and exposes
 * DataContext as a typed ViewModel, which reads as null when DataContext holds another type.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    using System.Windows.Controls;


    /// <summary>
    ///     Interaction logic for TerminalsWelcomePageView.xaml.
    /// </summary>
    public partial class TerminalsWelcomePageView : UserControl
    {
        #region Constructors and Destructors

        public TerminalsWelcomePageView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public TerminalsWelcomePageViewModel ViewModel { get { return DataContext as TerminalsWelcomePageViewModel; } set { DataContext = value; } }

        #endregion
    }
}
