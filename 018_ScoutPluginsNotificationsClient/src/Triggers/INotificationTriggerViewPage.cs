/*
 * Defines one page of a trigger view. It reports validity with a validation text and a busy state,
 * each with a change event, and has an Init method.
 */
using System;

namespace Scout.Plugins.Notifications.Client.Triggers
{
    public interface INotificationTriggerViewPage
    {
        bool IsValid { get; }
        string ValidationText { get; }
        bool IsBusy { get; }

        event EventHandler IsValidChanged;
        event EventHandler ValidationTextChanged;
        event EventHandler IsBusyChanged;
        event EventHandler Changed;

        void Init();
    }
}
