/*
 * Wraps a check-only shared scope model for a filterable tree: identity and text come from the
 * wrapped model's scope data, while the check and edit flags write through to the wrapped model
 * and raise change notification on this wrapper. The wrapper keeps its own child list, which
 * starts empty and is exposed by reference, so any code that fills it does so in place.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Scopes;

    public class FilterableCheckOnlySharedScopeViewModel : ViewModelBase
    {
        private readonly CheckOnlySharedScopeViewModel wrappedViewModel;

        private readonly List<FilterableCheckOnlySharedScopeViewModel> filteredChildren;

        /// <summary>
        /// Id, ParentId, Name and Description all read through this on every access, so they follow
        /// whatever scope the wrapped model holds at that moment.
        /// </summary>
        public ScopeDto Scope => this.wrappedViewModel.Scope;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterableCheckOnlySharedScopeViewModel(CheckOnlySharedScopeViewModel wrappedViewModel)
        {
            if (wrappedViewModel == null)
            {
                throw new ArgumentNullException(nameof(wrappedViewModel));
            }

            this.wrappedViewModel = wrappedViewModel;

            // Only reserves capacity equal to the wrapped model's child count; no children are
            // copied or wrapped here.
            this.filteredChildren = new List<FilterableCheckOnlySharedScopeViewModel>(this.wrappedViewModel.Children.Count);
        }

        public int Id => this.Scope.ScopeId;

        public int? ParentId => this.Scope.ParentId;

        public List<CheckOnlySharedScopeViewModel> Children
        {
            get => this.wrappedViewModel.Children;
            set
            {
                // This is a reference check, so a new list with the same items still replaces the
                // old one and raises notification.
                if (this.wrappedViewModel.Children == value)
                {
                    return;
                }

                this.wrappedViewModel.Children = value;
                this.RaisePropertyChanged(nameof(this.Children));
            }
        }

        public List<FilterableCheckOnlySharedScopeViewModel> FilteredChildren => this.filteredChildren;

        public string Name => this.Scope.Name;

        public string Description => this.Scope.Description;

        public bool IsChecked
        {
            get => this.wrappedViewModel.IsChecked;
            // Notification is raised on every set, even when the value is unchanged.
            set
            {
                this.wrappedViewModel.IsChecked = value;
                this.RaisePropertyChanged(nameof(this.IsChecked));
            }
        }

        public bool IsEditable
        {
            get => this.wrappedViewModel.IsEditable;
            set
            {
                this.wrappedViewModel.IsEditable = value;
                this.RaisePropertyChanged(nameof(this.IsEditable));
            }
        }
    }
}
