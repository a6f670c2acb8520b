/*
 * Holds one node of a position tree for binding: identity and text fields are fixed by the
 * constructor, while the child list and the checked and editable flags raise change notifications
 * so a bound view can refresh.
 */
using System.Collections.Generic;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class PositionsTreeItemViewModel : ViewModelBase
    {
        private List<PositionsTreeItemViewModel> children;

        private bool isPositionChecked;

        private bool isEditable;

        public PositionsTreeItemViewModel(
            bool isPosition,
            int id,
            int? parentId,
            string name,
            string description)
        {
            this.IsPosition = isPosition;
            this.Id = id;
            this.ParentId = parentId;
            this.Name = name;
            this.Description = description;
            // Every node starts with an empty, non-null child list; because the field is still
            // null here, this also raises a Children notification.
            this.Children = new List<PositionsTreeItemViewModel>();
        }

        public bool IsPosition { get; private set; }

        public int Id { get; private set; }

        public int? ParentId { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public List<PositionsTreeItemViewModel> Children
        {
            get { return this.children; }

            private set
            {
                // Reassigning the same list instance raises nothing, and adding items to the
                // existing list raises no change either.
                if (this.children == value)
                    return;

                this.children = value;
                this.RaisePropertyChanged("Children");
            }
        }

        public bool IsChecked
        {
            get { return isPositionChecked; }

            set
            {
                // There is no equality check here, so assigning the current value still notifies.
                isPositionChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        public bool IsEditable
        {
            get { return this.isEditable; }

            set
            {
                this.isEditable = value;
                this.RaisePropertyChanged("IsEditable");
            }
        }
    }
}
