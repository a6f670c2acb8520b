using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Interaction logic for MassEditView.xaml
    /// </summary>
    public partial class MassEditView 
        : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MassEditView" /> class.
        /// </summary>
        public MassEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public MassEditViewModel Model
        {
            // Returns null when the DataContext holds anything other than a MassEditViewModel.
            get { return DataContext as MassEditViewModel; }
            set { DataContext = value; }
        }
    }
}
