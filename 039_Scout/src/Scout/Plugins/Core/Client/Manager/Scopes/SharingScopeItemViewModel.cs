/*
 * Holds one scope node of a sharing tree in plain settable fields, raising change notifications
 * only when a value actually changes. Role choices are kept consistent downwards. Setting
 * SelectedRoleId pushes the value into each child's ParentRoleId, and a child whose role is below
 * the new bound is raised to it, which passes the change on to its own children. AvailableRoles is
 * computed from Roles on every read, so Roles must be set before it is read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    using System.Windows;

    public class SharingScopeItemViewModel : ViewModelBase
    {
        private bool _canModify;
        private string _name;
        private string _description;
        private int _id;
        /// <summary>
        /// Created in the constructor and never replaced, so bindings to Children keep working.
        /// </summary>
        private readonly ObservableCollection<SharingScopeItemViewModel> _children;
        private int? _parentId;
        private bool _isShared;
        private ObservableCollection<RoleViewModel> _roles;
        private int _selectedRoleId;
        private int _parentRoleId;

        public SharingScopeItemViewModel()
        {
            _children = new ObservableCollection<SharingScopeItemViewModel>();
        }

        public bool CanModify
        {
            get { return _canModify; }
            set
            {
                if (_canModify != value)
                {
                    _canModify = value;
                    RaisePropertyChanged("CanModify");
                    RaisePropertyChanged("CanModifyRole");
                    RaisePropertyChanged("ModifyRoleVisibility");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        public ObservableCollection<SharingScopeItemViewModel> Children
        {
            get { return _children; }
        }

        public int? ParentId
        {
            get { return _parentId; }
            set
            {
                if (_parentId != value)
                {
                    _parentId = value;
                    RaisePropertyChanged("ParentId");
                }
            }
        }

        public bool IsShared
        {
            get { return _isShared; }
            set
            {
                if (_isShared != value)
                {
                    _isShared = value;
                    RaisePropertyChanged("IsShared");
                    RaisePropertyChanged("CanModifyRole");
                    RaisePropertyChanged("ModifyRoleVisibility");
                }
            }
        }

        public int SelectedRoleId
        {
            get { return _selectedRoleId; }
            set
            {
                if (_selectedRoleId != value)
                {
                    _selectedRoleId = value;

                    // Example: this node moves to 3 while a child is on 2, so the child's bound
                    // becomes 3, its role is lifted to 3, and its own children get bound 3 in
                    // turn.
                    foreach (var child in Children)
                    {
                        child.ParentRoleId = _selectedRoleId;
                    }

                    // Raised only after all children have been updated.
                    RaisePropertyChanged("SelectedRoleId");
                }
            }
        }

        public ObservableCollection<RoleViewModel> Roles
        {
            get { return _roles; }
            // No notification is raised here, so bindings to AvailableRoles are not refreshed when
            // Roles is replaced.
            set { _roles = value; }
        }

        public ObservableCollection<RoleViewModel> AvailableRoles
        {
            get
            {
                // A new sorted collection on each read, dropping roles below the bound. Example:
                // with roles 1 to 4 and a bound of 2, it holds 2, 3 and 4.
                return new ObservableCollection<RoleViewModel>(
                    Roles.Where(a => a.RoleId >= ParentRoleId).OrderBy(item => item.RoleId).ToList());
            }
        }

        public int ParentRoleId
        {
            get { return _parentRoleId; }
            set
            {
                if (_parentRoleId != value)
                {
                    _parentRoleId = value;

                    // A new bound can only raise the selection: a child on 3 stays on 3 when the
                    // bound drops to 1.
                    if (_parentRoleId > SelectedRoleId)
                        SelectedRoleId = _parentRoleId;

                    RaisePropertyChanged("ParentRoleId");
                    // The filter in AvailableRoles depends on this bound, so its binding is
                    // refreshed too.
                    RaisePropertyChanged("AvailableRoles");
                }
            }
        }

        public bool CanModifyRole
        {
            get
            {
                // The role can be changed only when modifying is allowed and the scope is shared;
                // the setters of both flags raise this property's change.
                return CanModify && IsShared;
            }
        }

        public Visibility ModifyRoleVisibility
        {
            get
            {
                // Depends only on IsShared; CanModify plays no part.
                return this.IsShared ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void RaiseIsSharedPropertyChanged()
        {
            // Lets a caller refresh IsShared bindings without changing the value, since the setter
            // raises nothing when the value is unchanged.
            this.RaisePropertyChanged("IsShared");
        }
    }
}
