/*
 * Pairs a GatewayTerminalViewModel with a checked flag so the terminal can be picked from a list.
 * Terminal is fixed at construction, and DeviceId and Title are read from it on each access.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    public class GatewaySelectionTerminalViewModel : ViewModelBase
    {
        public DeviceId? DeviceId => Terminal.DeviceId;

        public string Title
        {
            get
            {
                // A terminal with serial id S and protocol code P shows as "S (P)"; one without a
                // device id gets an empty title.
                if (Terminal.DeviceId.HasValue)
                    return $"{Terminal.DeviceId.Value.SerialId} ({Terminal.ProtocolCode})";
                return "";
            }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                this._isChecked = value;
                // Raised on every set, even when the value does not change.
                RaisePropertyChanged(nameof(IsChecked));
            }
        }

        private GatewayTerminalViewModel _terminal;
        public GatewayTerminalViewModel Terminal
        {
            get { return this._terminal; }
            private set { this._terminal = value; }
        }

        public GatewaySelectionTerminalViewModel(GatewayTerminalViewModel terminal, bool isChecked)
        {
            this.Terminal = terminal;
            // Assigning through the property also raises the change notification during
            // construction.
            this.IsChecked = isChecked;
        }
    }
}
