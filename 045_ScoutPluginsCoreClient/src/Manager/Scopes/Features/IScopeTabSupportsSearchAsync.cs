/*
 * The asynchronous form of full-text search for scope tabs, returning an awaitable Task.
 */
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Features
{
    public interface IScopeTabSupportsSearchAsync
    {
        Task SetFullTextSearchAsync(string text);
    }
}
