using System;
using Scout.Infrastructure.Client.Commands;

namespace Scout.Infrastructure.Client.Dialog.Message
{
    /// <summary>
    /// A message box: the buttons of MessageButtons, each completing the dialog with its answer
    /// (positive true, negative false, Cancel of a three-way choice null).
    /// </summary>
    public class MessageViewModel : ViewModelBase, IDialog
    {
        public MessageViewModel(string title, string message, MessageButtons buttons)
        {
            Message = message;
            HeaderSettings = new DialogHeaderSettings(title);

            var yes = Answer(true);
            var no = Answer(false);

            switch (buttons)
            {
                case MessageButtons.OKCancel:
                    FooterSettings = new DialogFooterSettings(DialogButton.CreateOkButton(yes), DialogButton.CreateCancelButton(no));
                    break;
                case MessageButtons.YesNo:
                    FooterSettings = new DialogFooterSettings(DialogButton.CreateYesButton(yes), DialogButton.CreateNoButton(no));
                    break;
                case MessageButtons.YesNoCancel:
                    FooterSettings = new DialogFooterSettings(DialogButton.CreateYesButton(yes), DialogButton.CreateNoButton(no, false), DialogButton.CreateCancelButton(Answer(null)));
                    break;
                case MessageButtons.saveclose:
                    FooterSettings = new DialogFooterSettings(DialogButton.CreateSaveButton(yes), DialogButton.CreateCloseButton(no));
                    break;
                default:
                    FooterSettings = new DialogFooterSettings(DialogButton.CreateOkButton(yes));
                    break;
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public string Message { get; }

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }

        private DelegateCommand Answer(bool? result)
        {
            return new DelegateCommand(() => Completed?.Invoke(this, new DialogResultEventArgs(result)));
        }
    }
}
