/*
 * Hosts the shell view supplied by the caller inside the window's dock panel.
 */
using System.Windows;
using Scout.Studio.Shell;

namespace Scout.Studio
{
    public partial class MainWindow : Window
    {
        public MainWindow(ShellView shell)
        {
            InitializeComponent();
            dockPanelHost.Children.Add(shell);
        }
    }
}
