/*
 * A scope tab view model contract: it takes the current scope and can be told to refresh.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public interface IScopeTabViewModel
    {
        void SetCurrentScope(IScopeInfo scopeInfo);
        void Refresh();
    }
}
