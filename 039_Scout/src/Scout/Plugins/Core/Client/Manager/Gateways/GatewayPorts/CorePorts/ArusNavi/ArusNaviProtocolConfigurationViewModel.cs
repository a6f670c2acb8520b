/*
 * View model for the single ArusNavi option, whether unregistered terminals are accepted. The flag
 * is copied in from a configuration, each set raises a change notification for bindings, and
 * GetConfiguration builds a new configuration from the current value.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.ArusNavi;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.ArusNavi
{
    public class ArusNaviProtocolConfigurationViewModel : ViewModelBase
    {
        private bool _acceptUnregisteredTerminals;
         
        public bool AcceptUnregisteredTerminals    
        {
            get { return _acceptUnregisteredTerminals; }
            set { _acceptUnregisteredTerminals = value; RaisePropertyChanged("AcceptUnregisteredTerminals");  }
        }

        public ArusNaviProtocolConfigurationViewModel(ArusNaviProtocolConfiguration configuration)
        {
            // A null configuration leaves the flag at false.
            AcceptUnregisteredTerminals = configuration?.AcceptUnregisteredTerminals ?? false;
        }
        
        internal ArusNaviProtocolConfiguration GetConfiguration()
        {
            return new ArusNaviProtocolConfiguration(AcceptUnregisteredTerminals);
        }
    }
}
