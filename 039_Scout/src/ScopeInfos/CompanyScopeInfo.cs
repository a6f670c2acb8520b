/*
 * Adapts a company item view model to IScopeInfo. It captures the item's position and scope once,
 * at construction, and answers each property from them. A non-null position makes the info a
 * position: Id then comes from the position and RoleId is null. GetParentScopeInfo goes one level
 * up by wrapping the view model's parent, and returns null at the top.
 */
using Scout.Plugins.Core.Client.Manager.Scopes;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;

namespace ScopeInfos
{
    class CompanyScopeInfo: IScopeInfo
    {
            private readonly PositionDto _position;
            private readonly ScopeDto _scope;
            private readonly CompanyItemViewModel _viewModel;

            public CompanyScopeInfo(CompanyItemViewModel viewModel)
            {
                _viewModel = viewModel;
                _position = viewModel.Position;
                _scope = viewModel.Scope;
            }
            
            public bool IsPosition { get { return _position != null; } }
            public int Id { get { return _position == null ? _scope.ScopeId : _position.PositionId; } }
            /// <summary>
            /// The cast to int? gives both branches of the conditional the same type.
            /// </summary>
            public int? RoleId { get { return IsPosition ? null : (int?)_scope.Role; } }
            public ScopeType? ScopeType { get { return _scope == null ? (ScopeType?) null : _scope.ScopeType; } }
            public int? CompanyId { get { return _scope == null ? (int?) null : _scope.CompanyId; } }
            public bool IsPortalCompany { get { return _scope != null && _scope.IsPortalCompany; } }
            public string Name { get { return _scope.Name; } }

            public IScopeInfo GetParentScopeInfo()
            {
                var parent = _viewModel.Parent;
                return parent == null ? null : new CompanyScopeInfo(parent);
            }
       
    
    }
}
