/*
 * Code-behind whose Model property reads and writes DataContext, yielding null when DataContext
 * holds anything other than a MainViewModel.
 */
using System.Windows.Controls;
using Scout.Plugins.Core;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView
    {
        public MainView()
        {
            InitializeComponent();
        }

        internal MainViewModel Model { get { return DataContext as MainViewModel; } set { DataContext = value; } }
    }
}
