/*
 * Represents one row of the notification list. Everything except IsEnabled is fixed at
 * construction. Changing IsEnabled to a different value raises a change notification and sets
 * IsChanged.
 */
using Scout.Plugins.Core.Scopes;
using System;

namespace Scout.Plugins.Notifications.Client.Studio.Module.NotificationList
{
    public class NotificationListItemViewModel : Infrastructure.Client.ViewModelBase
    {
        public int Id { get; }
        public string Name { get; }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Assigning the same value is a no-op: no notification is raised and IsChanged is
                // not set.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged("IsEnabled");
                    IsChanged = true;
                }
            }
        }

        private bool _isEnabled;

        public string TriggerTypeName { get; }
        public Guid TriggerType { get; }
        public bool IsReadOnly { get; }
        public PositionRole Role { get; }

        public NotificationListItemViewModel(int id, string name, bool isEnabled, Guid triggerType, string triggerTypeName, bool isReadOnly, PositionRole role)
        {
            Id = id;
            Name = name;
            // This goes through the setter, so with the false default a true argument marks the
            // item changed at construction, while a false argument leaves it unmarked.
            IsEnabled = isEnabled;
            TriggerTypeName = triggerTypeName;
            TriggerType = triggerType;
            IsReadOnly = isReadOnly;
            Role = role;
        }
    }
}
