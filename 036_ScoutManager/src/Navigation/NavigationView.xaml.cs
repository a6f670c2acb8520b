namespace Scout.Manager.Navigation
{
    public partial class NavigationView
    {
        public NavigationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the model of the view.
        /// </summary>
        public NavigationViewModel Model
        {
            // The getter casts the DataContext, so it throws if the DataContext was set to
            // anything other than a NavigationViewModel.
            get { return (NavigationViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
