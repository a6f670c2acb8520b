using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Login.Update
{
    /// <summary>
    /// Shows the update message of its model.
    /// </summary>
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();
        }

        public UpdateViewModel Model
        {
            get { return DataContext as UpdateViewModel; }
            set { DataContext = value; }
        }
    }
}
