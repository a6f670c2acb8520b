using System.Windows;
using Scout.Infrastructure.Client.Manager.Navigation;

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

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The tree's selection is read-only, so the picked item is told directly; its
            // Selecting event reaches NavigationViewModel.SelectedItem and the ViewController.
            (e.NewValue as NavigationPanelItem)?.Select();
        }
    }
}
