namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for BasicFinishPageView.xaml
    /// </summary>
    public partial class BasicFinishPageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasicFinishPageView"/> class.
        /// </summary>
        public BasicFinishPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets view model.
        /// </summary>
        public BasicFinishPageViewModel ViewModel
        {
            get
            {
                // The view model is the DataContext itself, so anything else set as DataContext
                // makes this return null rather than throw.
                return this.DataContext as BasicFinishPageViewModel;
            }

            set
            {
                // Replacing the DataContext rebinds every XAML binding to the new view model.
                this.DataContext = value;
            }
        }
    }
}
