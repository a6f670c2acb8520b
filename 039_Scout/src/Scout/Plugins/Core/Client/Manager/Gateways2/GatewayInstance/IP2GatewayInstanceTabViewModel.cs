/*
 * Contract for a tab view model that can be refreshed and reports whether it has been.
 */
using System.Windows;

namespace Scout.Plugins.Core.Client.Manager.Gateways2.GatewayInstance
{
    public interface IP2GatewayInstanceTabViewModel
    {
        bool IsRefreshed { get; }

        void Refresh();
    }
}
