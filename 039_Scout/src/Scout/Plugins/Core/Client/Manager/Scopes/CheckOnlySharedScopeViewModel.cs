/*
 * A tree node view model that wraps a ScopeDto. Id, ParentId, name and description are read
 * straight from the DTO. Children, checked and editable state are held locally and raise
 * property-change notifications when set.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class CheckOnlySharedScopeViewModel : ViewModelBase
    {
        public ScopeDto Scope { get; private set; }

        public CheckOnlySharedScopeViewModel(ScopeDto scope)
        {
            // A null scope is rejected because every read-only property dereferences Scope.
            if (scope == null)
                throw new ArgumentNullException("scope");
            Scope = scope;
            // Children starts as an empty list, although its setter can later assign null.
            _children = new List<CheckOnlySharedScopeViewModel>();
        }

        public int Id
        {
            get { return Scope.ScopeId; }
        }

        public int? ParentId
        {
            get { return Scope.ParentId; }
        }

        private List<CheckOnlySharedScopeViewModel> _children;
        public List<CheckOnlySharedScopeViewModel> Children
        {
            get { return _children; }
            set
            {
                // This compares references, so assigning the same list instance raises nothing,
                // and adding or removing items in the list never raises a notification.
                if (_children == value)
                { return; }
                _children = value;
                RaisePropertyChanged("Children");
            }
        }

        public string Name
        {
            get { return Scope.Name; }
        }

        public string Description
        {
            get { return Scope.Description; }
        }

        /// <summary>
        /// The text shown for the node: the scope's name.
        /// </summary>
        public string Display
        {
            get { return Scope.Name; }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Unlike Children, this raises a notification on every set, even when the value is
                // unchanged; IsEditable behaves the same way.
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private bool _isEditable;
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }
    }
}
