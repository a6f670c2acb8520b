using ScopeCollections;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Scopes;
using ScopesWizardState;

namespace ShareWelcomePages
{
    /// <summary>
    /// Welcome page of the terminal share and move wizards.
    /// </summary>
    internal sealed class ShareWelcomeViewModel : ScopesWelcomePageViewModel
    {
        private readonly ScopesAssignmentState _context;

        public ShareWelcomeViewModel(ScopesAssignmentState context)
        {
            _context = context;
        }

        protected override ScopeDto[] GetAvailableScopes()
        {
            return _context.GetScopeDtos();
        }

        protected override void SetScopes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopes)
        {
            _context.Scopes = scopes;
        }
    }
}
