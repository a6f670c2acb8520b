/*
 * Wraps a position tree item for display in a filterable tree list, reading identity, text and the
 * IsPosition flag from the wrapped item. IsChecked and IsEditable write through and notify on this
 * wrapper. The position assignment view filters its tree on IsChecked equal to true when showing
 * only selected entries.
 */
namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    using Scout.Infrastructure.Client;

    public class FilterablePositionsTreeItemViewModel : ViewModelBase
    {
        private readonly PositionsTreeItemViewModel wrappedViewModel;

        private readonly List<FilterablePositionsTreeItemViewModel> filteredChildren;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilterablePositionsTreeItemViewModel(PositionsTreeItemViewModel wrappedViewModel)
        {
            if (wrappedViewModel == null)
            {
                throw new ArgumentNullException(nameof(wrappedViewModel));
            }

            this.wrappedViewModel = wrappedViewModel;

            // Capacity is taken from the wrapped child count; the list itself starts empty.
            this.filteredChildren = new List<FilterablePositionsTreeItemViewModel>(this.wrappedViewModel.Children.Count);
        }

        public bool IsPosition => this.wrappedViewModel.IsPosition;

        public int Id => this.wrappedViewModel.Id;

        public int? ParentId => this.wrappedViewModel.ParentId;

        public string Name => this.wrappedViewModel.Name;

        public string Description => this.wrappedViewModel.Description;

        /// <summary>
        /// Children returns the wrapped items' own list, unlike FilteredChildren, which holds
        /// wrapper items.
        /// </summary>
        public List<PositionsTreeItemViewModel> Children => this.wrappedViewModel.Children;

        public List<FilterablePositionsTreeItemViewModel> FilteredChildren => this.filteredChildren;

        public bool IsChecked
        {
            get => this.wrappedViewModel.IsChecked;
            // Notifies on every assignment, so the tree filter can re-evaluate the item.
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
