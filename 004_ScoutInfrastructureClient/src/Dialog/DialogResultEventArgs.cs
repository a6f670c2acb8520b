using System;

namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// True for OK/Yes, false for Cancel/No, null when the dialog was closed without an answer.
    /// </summary>
    public class DialogResultEventArgs : EventArgs
    {
        public DialogResultEventArgs(bool? result)
        {
            Result = result;
        }

        public bool? Result { get; }

        public bool? DialogResult => Result;
    }
}
