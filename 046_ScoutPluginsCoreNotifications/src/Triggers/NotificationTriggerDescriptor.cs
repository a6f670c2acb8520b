/*
 * Describes a trigger type by name, with a title and an optional description produced by delegates
 * each time the properties are read. Each getter copies the delegate to a local before the null
 * check and returns null when no delegate was given.
 */
using System;

namespace Scout.Plugins.Core.Notifications.Triggers
{
    public class NotificationTriggerDescriptor
    {
        public string Name { get; private set; }

        private readonly Func<string> _title;

        public string Title
        {
            get
            {
                var title = _title;
                return title != null ? title() : null;
            }
        }

        private readonly Func<string> _description;

        public string Description
        {
            get
            {
                var description = _description;
                return description != null ? description() : null;
            }
        }

        public NotificationTriggerDescriptor(string name, Func<string> title, Func<string> description = null)
        {
            Name = name;
            _title = title;
            _description = description;
        }
    }
}
