/*
 * Lets a scope tab react to a change in connection state, passed as a flag.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes.Features
{
    public interface IScopeTabUsesConnection
    {
        void OnConnectionChanged(bool isConnected);
    }
}
