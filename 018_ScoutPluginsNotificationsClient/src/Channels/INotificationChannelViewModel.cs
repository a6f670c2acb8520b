/*
 * Defines a view model for channel settings. It reports busy and valid states with change events,
 * has an Init method, and returns the edited channel configuration.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Notifications.Client.Channels
{
    public interface INotificationChannelViewModel
    {
        bool IsBusy { get; }
        bool IsValid { get; }

        event EventHandler IsBusyChanged;
        event EventHandler IsValidChanged;
        event EventHandler Changed;

        void Init();

        INotificationChannelConfiguration GetChannelConfiguration();
    }
}
