using ScopeCollections;
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Scopes;
using UnitScopes;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    /// <summary>
    /// Welcome page of the unit and report template share and move wizards.
    /// </summary>
    internal sealed class ScopesWelcomeModel : ScopesWelcomePageViewModel
    {
        private readonly UnitScopeState _context;

        public ScopesWelcomeModel(UnitScopeState context)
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
