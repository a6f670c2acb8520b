using System.Windows;

namespace Scout.Infrastructure.Client.View
{
    /// <summary>
    /// A view and its view model, handed from a provider to the window that hosts them.
    /// </summary>
    public class ViewInfo
    {
        public FrameworkElement View { get; set; }

        public ViewModelBase ViewModel { get; set; }
    }
}
