using System;

namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// The view model side of a dialog: what the window shows around the view, and the event that
    /// closes it with its result.
    /// </summary>
    public interface IDialog
    {
        event EventHandler<DialogResultEventArgs> Completed;

        DialogHeaderSettings HeaderSettings { get; }

        DialogFooterSettings FooterSettings { get; }
    }
}
