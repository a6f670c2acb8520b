/*
 * Declares what an editor page exposes: validity, its validation message, busy and touched flags,
 * change events for these, and an Init call.
 */
using System;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor {
    public interface INotificationEditorPageViewModel {
        bool IsValid { get; }
        string ValidationText { get; }
        bool IsBusy { get; }
        bool IsContentTouched { get; }

        event EventHandler IsValidChanged;
        event EventHandler ValidationTextChanged;
        event EventHandler IsBusyChanged;
        event EventHandler Changed;

        void Init();
    }
}
