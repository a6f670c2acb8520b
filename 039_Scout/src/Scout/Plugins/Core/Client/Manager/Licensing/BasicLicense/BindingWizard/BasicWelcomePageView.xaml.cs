namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BasicWelcomePageView.xaml
    /// </summary>
    public partial class BasicWelcomePageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicWelcomePageView"/> class.
        /// </summary>
        public BasicWelcomePageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets view model.
        /// </summary>
        public BasicWelcomePageViewModel ViewModel
        {
            get
            {
                // The view model is the DataContext itself, so anything else set as DataContext
                // makes this return null rather than throw.
                return this.DataContext as BasicWelcomePageViewModel;
            }

            set
            {
                // Replacing the DataContext rebinds every XAML binding to the new view model.
                this.DataContext = value;
            }
        }
    }
}
