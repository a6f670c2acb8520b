using ScopeCollections;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Scopes;
using AssignWizards;

namespace AssignWelcomePages
{
    /// <summary>
    /// Welcome page of the wizard that assigns terminals to a company.
    /// </summary>
    internal sealed class AssignWelcomeViewModel : ScopesWelcomePageViewModel
    {
        private readonly AssignContext _context;

        public AssignWelcomeViewModel(AssignContext context)
        {
            _context = context;
        }

        protected override ScopeDto[] GetAvailableScopes()
        {
            return _context.AvailableScopes;
        }

        protected override void SetScopes(TreeLookup<int, CheckOnlySharedScopeViewModel> scopes)
        {
            _context.Scopes = scopes;
        }
    }
}
