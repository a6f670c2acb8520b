using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslations;
using Scout.Plugins.Core.Client.Manager.RetranslationsModule.Retranslators;

namespace Scout.Plugins.Core.Client.Manager.RetranslationsModule
{
    /// <summary>
    /// Retranslations module view model
    /// </summary>
    public sealed class RetranslationsModuleViewModel : ViewModelBase
    {
        private readonly RetranslationsViewModel _retranslationsViewModel;
        private readonly RetranslatorsViewModel _retranslatorsViewModel;

        /// <summary>
        /// Retranslations nested view model
        /// </summary>
        public RetranslationsViewModel RetranslationsViewModel => _retranslationsViewModel;

        /// <summary>
        /// Retranslators nested view model
        /// </summary>
        public RetranslatorsViewModel RetranslatorsViewModel => _retranslatorsViewModel;

        /// <summary>
        /// Whether the client is connected
        /// </summary>
        public bool IsConnected
        {
            // Write-only: the connection state is only pushed down, and both nested view models
            // always receive the same value.
            set
            {
                RetranslationsViewModel.IsConnected = value;
                RetranslatorsViewModel.IsConnected = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetranslationsModuleViewModel"/> class.
        /// </summary>
        public RetranslationsModuleViewModel()
        {
            _retranslationsViewModel = new RetranslationsViewModel();
            _retranslatorsViewModel = new RetranslatorsViewModel();

            // Both lists are requested as soon as the module view model is built, so data loads
            // before the screen is first shown.
            RetranslationsViewModel.RefreshCommand?.Execute();
            RetranslatorsViewModel.RefreshCommand?.Execute();
        }
    }

}
