/*
 * Defines a view model for a message template. It exposes busy, validity and validation-text
 * states with matching change events, returns the edited template, and accepts default content.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Tags;

namespace Scout.Plugins.Notifications.Client.Messages
{
    public interface INotificationMessageViewModel
    {
        bool IsBusy { get; }
        bool IsValid { get; }
        string ValidationText { get; }

        /// <summary>
        /// Pairs with InsertTag below and tells callers whether tag insertion is currently
        /// available.
        /// </summary>
        bool CanInsertTag { get; }

        event EventHandler IsBusyChanged;
        event EventHandler IsValidChanged;
        event EventHandler ValidationTextChanged;
        event EventHandler Changed;

        INotificationChannelMessageTemplate GetMessageTemplate();

        void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent);

        void InsertTag(NotificationTagPropertyIdentity tagProperty);
    }
}
