/*
 * View model for the single Adm option, whether unregistered terminals are accepted. It copies the
 * flag from a configuration, raises a change notification on every set so bindings refresh, and
 * builds a new configuration on request.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CoreProtocols.Adm;

namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayPorts.CorePorts.Adm
{
    public class AdmProtocolConfigurationViewModel : ViewModelBase
    {

        private bool _acceptUnregisteredTerminals;
         
        public bool AcceptUnregisteredTerminals    
        {
            get { return _acceptUnregisteredTerminals; }
            set { _acceptUnregisteredTerminals = value; RaisePropertyChanged("AcceptUnregisteredTerminals");  }
        }

        public AdmProtocolConfigurationViewModel(AdmProtocolConfiguration configuration)
        {
            // A null configuration starts the flag at false.
            AcceptUnregisteredTerminals = configuration?.AcceptUnregisteredTerminals ?? false;
        }
        
        internal AdmProtocolConfiguration GetConfiguration()
        {
            return new AdmProtocolConfiguration(AcceptUnregisteredTerminals);
        }
    }
}
