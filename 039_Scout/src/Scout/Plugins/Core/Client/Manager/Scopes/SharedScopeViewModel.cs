/*
 * Presents one scope as a tree node that can be shared with a role, and keeps the roles offered to
 * each node at or above its parent's selected role id. The constructor reads the shared flag from
 * the assigned-scope map and builds the offered roles. It then sets Parent, which picks the
 * starting role from the scope's own assignment or else from the parent's role. Setting
 * SelectedRole rebuilds and reassigns the roles of each direct child, and that assignment repeats
 * through their children. Role ids are compared as numbers, with 1 as the bound when there is no
 * parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class SharedScopeViewModel : ViewModelBase
    {
        private readonly ScopeDto _scope;
        private readonly ObservableCollection<RoleViewModel> _allRoles;
        private readonly Dictionary<int, ScopeDto> _assignedScopes;
        private readonly List<SharedScopeViewModel> _children;

        private bool _isShared;
        private bool _isEditable;
        private List<RoleViewModel> _availableRoles;
        private RoleViewModel _selectedRole;
        private SharedScopeViewModel _parent;

        public SharedScopeViewModel(ScopeDto scope, SharedScopeViewModel parent, ObservableCollection<RoleViewModel> allRoles, Dictionary<int, ScopeDto> assignedScopes, bool isReadOnly)
        {
            // A null map is replaced with an empty one so that ContainsKey and TryGetValue below
            // can run; with an empty map the scope starts unshared.
            if (assignedScopes == null)
                assignedScopes = new Dictionary<int, ScopeDto>();

            if (allRoles == null)
                allRoles = new ObservableCollection<RoleViewModel>();

            _scope = scope;
            _allRoles = allRoles;
            _availableRoles = new List<RoleViewModel>();
            _children = new List<SharedScopeViewModel>();
            _assignedScopes = assignedScopes;
            // A scope counts as shared exactly when its id is a key in the assigned map.
            _isShared = assignedScopes.ContainsKey(scope.ScopeId);

            // Editing needs both a writable view and an Administrator role on the scope itself.
            _isEditable = !isReadOnly && scope.Role == PositionRole.Administrator;
            // Parent is still null here, so every role with id 1 or more is offered; the Parent
            // setter looks up the starting role in this full list.
            UpdateRoles();

            Parent = parent;

            RaiseAllPropertiesChanged();
        }

        public string Name
        {
            get { return _scope.Name; }
        }

        public string Description
        {
            get { return _scope.Description; }
        }

        public int Id
        {
            get { return _scope.ScopeId; }
        }

        public int? ScopeParentId
        {
            get { return _scope.ParentId; }
        }

        public SharedScopeViewModel Parent
        {
            get { return _parent; }
            set
            {               
                _parent = value;
                ScopeDto assignedScope;
                // This scope's own assignment, when it exists, wins over the parent's role.
                _assignedScopes.TryGetValue(_scope.ScopeId, out assignedScope);

                // Traced: with no parent and no assignment the id stays 1; with a parent on role 3
                // and an assigned role 2, the id ends as 2.
                var parentRoleId = 1;
                
                if (_parent != null)
                {
                    parentRoleId = _parent.SelectedRole.RoleId;
                }

                if (assignedScope != null)
                {
                    // The enum value of the assigned role is used directly as a role id.
                    parentRoleId = (int) assignedScope.Role;
                }

                // Stays null when no offered role has that id.
                _selectedRole = _availableRoles.FirstOrDefault(ar => ar.RoleId == parentRoleId);

                // The offered roles are then narrowed to those at or above the parent's role; the
                // role picked above stays selected.
                UpdateRoles();
            }
        }
        
        public List<SharedScopeViewModel> Children
        {
            get { return _children; }
        } 

        public RoleViewModel SelectedRole
        {
            get { return _selectedRole; }
            set
            {
                _selectedRole = value;

                if (_selectedRole != null)
                {
                    foreach (var child in _children)
                    {
                        if (child != null && child.SelectedRole != null)
                        {
                            // Read before UpdateRoles replaces the child's list, so the old choice
                            // can be checked against the new one.
                            var childSelectedRoleId = child.SelectedRole.RoleId;

                            child.UpdateRoles();

                            // Example: the child was on 2 and this node moves to 3, so 2 is no
                            // longer offered and the child falls back to 3.
                            if (child.AvailableRoles.All(ar => ar.RoleId != childSelectedRoleId))
                                childSelectedRoleId = SelectedRole.RoleId;

                            // An unshared child always takes the first offered role, in the order
                            // of the full role list.
                            if (!child.IsShared)
                                childSelectedRoleId = child.AvailableRoles[0].RoleId;

                            // This assignment runs the same setter on the child, which carries the
                            // change down to its own children.
                            child.SelectedRole = child.AvailableRoles.FirstOrDefault(ar => ar.RoleId == childSelectedRoleId);
                        }
                    }
                }

                // The description is derived from the role, so both bindings are refreshed.
                RaisePropertyChanged("SelectedRole");
                RaisePropertyChanged("SelectedRoleDescription");
            }
        }

        public string SelectedRoleDescription
        {
            get
            {
                // Unshared scopes show no role description.
                if (SelectedRole != null && IsShared)
                {
                    return SelectedRole.Description;
                }
                return null;
            }
        }
        
        public bool IsShared
        {
            get { return _isShared; }
            set
            {
                _isShared = value;

                // Both branches select the first offered role, and only the shared branch rebuilds
                // the list first. Either assignment passes the change on to the children.
                if (IsShared)
                {
                    UpdateRoles();
                    SelectedRole = _availableRoles[0];
                }
                else
                    SelectedRole = AvailableRoles[0];

                RaisePropertyChanged("IsShared");
                RaisePropertyChanged("IsRoleEditable");
                RaisePropertyChanged("SelectedRoleDescription");
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    RaisePropertyChanged("IsEditable");
                    RaisePropertyChanged("IsRoleEditable");
                }
            }
        }

        public bool IsRoleEditable
        {
            // Derived, so the IsShared and IsEditable setters raise its change.
            get { return IsShared && IsEditable; }
        }

        public List<RoleViewModel> AvailableRoles
        {
            get { return _availableRoles; }
            set
            {
                _availableRoles = value;
                RaisePropertyChanged("AvailableRoles");
            }
        }

        private void UpdateRoles()
        {
            // Bound taken from the parent's selected role id, or 1 at a root. Example: with roles
            // 1 to 4 and a parent on 2, roles 2, 3 and 4 are offered.
            var parentRoleId = 1;

            if (Parent != null)
            {
                parentRoleId = Parent.SelectedRole.RoleId;
            }

            // Empties the old list before the new one replaces it, so anything still holding the
            // old list sees no roles; assigning through the property then raises AvailableRoles.
            _availableRoles.Clear();
            AvailableRoles =
                new List<RoleViewModel>(_allRoles.Where(r => r.RoleId >= parentRoleId));
        }
    }
}
