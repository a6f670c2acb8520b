using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    /// <summary>
    /// View model for an item of the company tree.
    /// </summary>
    public class CompanyItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Kind is fixed at construction and picks the icon and ScopeType; a position item is
        /// always Position, a scope item takes its kind from the scope's type.
        /// </summary>
        private readonly ItemKind _itemType;
        private readonly ScopeDto _scopeDto;
        private readonly PositionDto _position;
        private CompanyItemViewModel _parent;
        private ObservableCollection<CompanyItemViewModel> _children;
        private int? _unitsCount;
        private ScopeDto[] _assignedScopes;

        /// <summary>
        /// Values 1 to 3 are cast to and from ScopeType by number, so they must stay equal to the
        /// matching ScopeType values; Position has no ScopeType counterpart.
        /// </summary>
        private enum ItemKind
        {
            Company = 1,
            Division = 2,
            Department = 3,
            Position = 4
        }

        /// <summary>
        /// Construct instance of <see cref="CompanyItemViewModel"/>
        /// pass position to construct and bind to it, else throw <see cref="ArgumentException"/>.
        /// </summary>
        /// <param name="position">Position to construct instance of <see cref="CompanyItemViewModel"/>.</param>
        public CompanyItemViewModel(PositionDto position)
        {
            if (position == null)
            {
                throw new ArgumentException(@"position cannot be null");
            }
            
            _position = position;

            _itemType = ItemKind.Position;

            // Only a position item raises change notifications at construction; a scope item
            // raises none here.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Construct instance of <see cref="CompanyItemViewModel"/>
        /// pass scope to construct and bind to it, else throw <see cref="ArgumentException"/>.
        /// </summary>
        /// <param name="scope">Scope to construct instance of <see cref="CompanyItemViewModel"/>.</param>
        public CompanyItemViewModel(ScopeDto scope)
        {
            if (scope == null)
            {
                throw new ArgumentException(@"scope cannot be null");
            }

            _scopeDto = scope;

            // A ScopeType value outside 1 to 3 still casts without error, but Image then throws
            // ArgumentOutOfRangeException.
            _itemType = (ItemKind)_scopeDto.ScopeType;
            // Only a scope item starts with an empty child list; a position item has null Children
            // until one is assigned.
            _children = new ObservableCollection<CompanyItemViewModel>();
        }

        /// <summary>
        /// Get bind to position.
        /// </summary>
        public PositionDto Position
        {
            get
            {
                if (IsPosition == false)
                {
                    return null;
                }

                // Callers get a copy, so edits to the returned position never reach the bound
                // item; use ParentId to change the owner.
                return _position.Clone();
            }
        }
        /// <summary>
        /// Get bind to scope.
        /// </summary>
        public ScopeDto Scope
        {
            get
            {
                return _scopeDto;
            }
        }

        /// <summary>
        /// Get position or scope id. 
        /// </summary>
        public int Id
        {
            get
            {
                if (IsPosition == false)
                {
                    return _scopeDto.ScopeId;
                }

                return _position.PositionId;
            }
        }

        /// <summary>
        /// Get/set parent of current item.
        /// </summary>
        public CompanyItemViewModel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Get/set child items of current item.
        /// </summary>
        public ObservableCollection<CompanyItemViewModel> Children
        {
            get { return _children; }
            set
            {
                // Assigning the same collection again does nothing, so no parent links are
                // rewritten and no notification is raised.
                if (ReferenceEquals(_children, value))
                {
                    return;
                }

                _children = value;

                if (_children != null)
                {
                    // Each child's Parent is set only when the whole collection is replaced;
                    // children added to it later keep their old Parent.
                    foreach (var child in _children)
                    {
                        child.Parent = this;
                    }
                }

                RaisePropertyChanged(() => Children);
            }
        }

        /// <summary>
        /// Get/set parent id of current item.
        /// </summary>
        public int? ParentId
        {
            get
            {
                if (IsPosition == false)
                {
                    return _scopeDto.ParentId;
                }

                return _position.OwnerId;
            }

            set
            {
                // Null is ignored, so an item cannot be detached from its parent through this
                // setter.
                if (!value.HasValue)
                {
                    return;
                }

                if (IsPosition)
                {
                    // This writes to the bound position itself, not to a copy, and raises no
                    // change notification.
                    _position.OwnerId = value.Value;
                }
                else
                {
                    _scopeDto.ParentId = value.Value;
                }
            }
        }

        /// <summary>
        /// Return true if current item is position.
        /// </summary>
        public bool IsPosition
        {
            get { return _position != null; }
        }

        /// <summary>
        /// Get ScopeType for scope item, null for position item.
        /// </summary>
        public ScopeType? ScopeType
        {
            get 
            {
                if(_itemType == ItemKind.Position) return null;
                // Safe only because the Company, Division and Department values equal the matching
                // ScopeType values.
                return (ScopeType)(int)_itemType;
            }
        }

        /// <summary>
        /// Get role id for scope item.
        /// </summary>
        public int? RoleId
        {
            get
            {
                if (IsPosition)
                {
                    return null;
                }

                return (int) _scopeDto.Role;
            }
        }

        /// <summary>
        /// Get font weight for display.
        /// </summary>
        public FontWeight NameFontWeight
        {
            get { return FontWeights.Normal; }
        }

        /// <summary>
        /// Bitmap for current item.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                var path = "";

                switch (_itemType)
                {
                    case ItemKind.Company:
                        path = StringTable.StringLookup.GetResourceString(27282);
                        break;
                    case ItemKind.Division:
                        path = StringTable.StringLookup.GetResourceString(27422);
                        break;
                    case ItemKind.Department:
                        path = StringTable.StringLookup.GetResourceString(27564);
                        break;
                    case ItemKind.Position:
                        path = @"/Scout.Plugins.Core.Client;component/Manager/Resources/Positions24.png";
                        break;
                    default:
                        // Reached only when a scope's type fell outside 1 to 3 at construction.
                        throw new ArgumentOutOfRangeException();
                }

                // Scope icon paths come from the string table and, like the position path, must be
                // relative pack paths.
                return new BitmapImage(new Uri(path, UriKind.Relative));
            }
        }

        /// <summary>
        /// Get position or scope name,
        /// </summary>
        public string Name
        {
            get
            {
                if (IsPosition == false)
                {
                    return _scopeDto.Name;
                }

                return _position.Name;
            }
        }

        /// <summary>
        /// Add Units count to Name to display.
        /// </summary>
        public string NameEx
        {
            get
            {
                if (UnitsCount.HasValue)
                {
                    // With Name "Sales" and UnitsCount 3 this yields "Sales (3)"; a null Name
                    // gives " (3)".
                    return string.Format(@"{0} ({1})", Name ?? string.Empty, UnitsCount.Value);
                }

                return Name;
            }
        }

        /// <summary>
        /// Get/set positions units count for display.
        /// </summary>
        public int? UnitsCount
        {
            get { return _unitsCount;}
            set
            {
                _unitsCount = value;
                RaisePropertyChanged(() => UnitsCount);
                // NameEx depends on UnitsCount, so bindings to it are notified here as well.
                RaisePropertyChanged(() => NameEx);
            }
        }

        /// <summary>
        /// Get position or scope description,
        /// </summary>
        public string Description
        {
            get
            {
                if (IsPosition == false)
                {
                    return _scopeDto.Description;
                }

                return _position.Description;
            }
        }

        /// <summary>
        /// Get/set scopes assigned to this item.
        /// </summary>
        public ScopeDto[] AssignedScopes
        {
            get { return _assignedScopes; }
            set { _assignedScopes = value; }
        }
    }
}
