using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Interaction logic for FinishPageView.xaml
    /// </summary>
    public partial class FinishPageView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinishPageView" /> class.
        /// </summary>
        public FinishPageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public FinishPageViewModel ViewModel
        {
            // Returns null when the DataContext holds anything other than a FinishPageViewModel.
            get { return this.DataContext as FinishPageViewModel; }
            set { this.DataContext = value; }
        }
    }
}
