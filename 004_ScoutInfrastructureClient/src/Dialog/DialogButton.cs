using System.Windows.Input;

namespace Scout.Infrastructure.Client.Dialog
{
    public class DialogButton
    {
        public ICommand Command { get; set; }

        public string Text { get; set; }

        public DialogIcon Icon { get; set; }

        public double Width { get; set; } = 90;

        public double Height { get; set; } = 26;

        /// <summary>
        /// Pressed by Enter.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Pressed by Escape.
        /// </summary>
        public bool IsCancel { get; set; }

        #region Standard buttons

        // The flag binds the button to its key: Enter for the positive buttons, Escape for the
        // negative ones.

        public static DialogButton CreateOkButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Ok, IsDefault = bindKey };
        }

        public static DialogButton CreateCancelButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Cancel, IsCancel = bindKey };
        }

        public static DialogButton CreateApplyButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Apply, IsDefault = bindKey };
        }

        public static DialogButton CreateYesButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Yes, IsDefault = bindKey };
        }

        public static DialogButton CreateNoButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_No, IsCancel = bindKey };
        }

        public static DialogButton CreateSaveButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Save, IsDefault = bindKey };
        }

        public static DialogButton CreateCloseButton(ICommand command, bool bindKey = true)
        {
            return new DialogButton { Command = command, Text = Properties.Resources.DialogButton_Close, IsCancel = bindKey };
        }

        #endregion
    }
}
