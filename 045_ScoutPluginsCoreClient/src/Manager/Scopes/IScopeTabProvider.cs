/*
 * Builds a scope tab descriptor from the scope tab context it receives.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public interface IScopeTabProvider
    {
        ScopeTabDescriptor CreateDescriptor(IScopeTabContext context);
    }
}
