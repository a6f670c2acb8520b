using Scout.Plugins.Core.Client.Manager.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Features
{
    /// <summary>
    /// The IScopeTabSupportsSearch provides an interface for tabs that support text searching.
    /// </summary>
    public interface IScopeTabSupportsSearch
    {
        /// <summary>
        /// Gets the text that should go within the searchbox textbox when no query is present, to inform viewers what the search is for.
        /// </summary>
        /// <value>
        /// The search placeholder text.
        /// </value>
        string SearchPlaceholderText { get; }

        /// <summary>
        /// Sets the full text search.
        /// </summary>
        /// <param name="text">The text.</param>
        void SetFullTextSearch(string text);
    }
}
