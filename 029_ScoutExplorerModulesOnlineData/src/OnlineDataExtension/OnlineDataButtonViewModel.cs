using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Explorer.OnlineDataExtension;
using System.Windows.Media;

namespace Scout.Explorer.Modules.OnlineData.OnlineDataExtension
{
    /// <summary>
    /// Online data button view model class
    /// </summary>
    public class OnlineDataButtonViewModel : ViewModelBase
    {
        private bool _isEnabled;

        /// <summary>
        /// Gets or sets command
        /// </summary>
        public DelegateCommand<OnlineDataButtonContext> Command { get; private set; }

        /// <summary>
        /// Gets or sets tooltip
        /// </summary>
        public string ToolTipText { get; private set; }

        /// <summary>
        /// Gets or sets icon
        /// </summary>
        public ImageSource Icon { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the button is enabled.
        /// </summary>
        public bool IsEnabled
        {
            // Only the setter raises change notification; Command, ToolTipText and Icon are fixed
            // at construction, so bindings to them never need to refresh.
            get { return _isEnabled; }
            set { _isEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModel class.
        /// </summary>
        public OnlineDataButtonViewModel(DelegateCommand<OnlineDataButtonContext> command, string toolTipText, ImageSource imageSource)
        {
            // Any argument may be null; nothing here checks, so a null command gives a button with
            // nothing to run.
            ToolTipText = toolTipText;
            Command = command;
            Icon = imageSource;
        }
    }
}
