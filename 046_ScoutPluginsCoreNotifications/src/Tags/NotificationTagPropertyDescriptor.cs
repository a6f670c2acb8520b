/*
 * Describes one property of a notification tag: its identifier plus display text and description
 * produced by delegates that run on each read; a null delegate makes the matching property return
 * null.
 */
using System;


namespace Scout.Plugins.Core.Notifications.Tags
{
    /// <summary>
    /// Describes property of notification tag.
    /// </summary>
    public class NotificationTagPropertyDescriptor
    {
        public string PropertyId { get; }

        private readonly Func<string> _displayText;

        public string DisplayText => _displayText?.Invoke();


        private readonly Func<string> _description;

        public string Description => _description?.Invoke();


        public NotificationTagPropertyDescriptor(string propertyId, Func<string> displayText, Func<string> description)
        {
            PropertyId = propertyId;
            _displayText = displayText;
            _description = description;
        }
    }
}
