/*
 * A plugin that registers an address-search layer with the map controller on start and unregisters
 * it on stop; plugging and unplugging do nothing.
 */
using Scout.Plugins.Map.Client;

namespace Scout.Plugins.Core.Client.Explorer.AddressSearch
{
    internal class AddressSearchModule : Scout.Infrastructure.Plugins.IPlugin
    {
        private AddressSearchLayer _layer;

        public void Plug()
        {

        }

        public void UnPlug()
        {

        }

        public void Start()
        {
            var layer = new AddressSearchLayer();
            _layer = layer;
            MapsController.Instance.RegisterLayer(layer);
        }

        public void Stop()
        {
            // If Stop runs before Start, the field is null and nothing is unregistered.
            var layer = _layer;
            if (layer != null)
                MapsController.Instance.UnregisterLayer(layer);
        }
    }
}
