/*
 * Code-behind for the terminals finish page. It loads the XAML in its constructor and exposes
 * DataContext as a typed ViewModel, which reads as null when DataContext holds another type.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    using System.Windows.Controls;


    /// <summary>
    ///     Interaction logic for TerminalsFinishPageView.xaml.
    /// </summary>
    public partial class TerminalsFinishPageView : UserControl
    {
        #region Constructors and Destructors

        public TerminalsFinishPageView()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        public TerminalsFinishPageViewModel ViewModel { get { return DataContext as TerminalsFinishPageViewModel; } set { DataContext = value; } }

        #endregion
    }
}
