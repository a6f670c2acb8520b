using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule
{
    /// <summary>
    /// Interaction logic for RetranslationsModuleView.xaml
    /// </summary>
    public partial class RetranslationsModuleView : UserControl
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="RetranslationsModuleView"/> class.
		/// </summary>
        public RetranslationsModuleView()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public RetranslationsModuleViewModel ViewModel
		{
			// The view model lives in DataContext so XAML bindings see it; any other DataContext
			// type reads back as null.
			get => DataContext as RetranslationsModuleViewModel;
            set => DataContext = value;
		}
    }
}
