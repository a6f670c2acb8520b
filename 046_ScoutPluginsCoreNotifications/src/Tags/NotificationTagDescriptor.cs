/*
 * Describes one tag: its identifier, its properties, and display text and description supplied as
 * delegates. The delegates run on every read of DisplayText or Description, so the text can change
 * between reads, and a null delegate yields null.
 */
using System;
using System.Collections.Generic;


namespace Scout.Plugins.Core.Notifications.Tags
{
    /// <summary>
    /// Defines tag descriptor.
    /// </summary>
    public class NotificationTagDescriptor
    {
        public string TagId { get; }

        private readonly Func<string> _displayText;

        public string DisplayText => _displayText?.Invoke();

        private readonly Func<string> _description;

        public string Description => _description?.Invoke();

        public IReadOnlyList<NotificationTagPropertyDescriptor> Properties { get; private set; }

        public NotificationTagDescriptor(string tagId, Func<string> displayText, Func<string> description, IReadOnlyList<NotificationTagPropertyDescriptor> properties)
        {
            TagId = tagId;
            _displayText = displayText;
            _description = description;
            Properties = properties;
        }
    }
}
