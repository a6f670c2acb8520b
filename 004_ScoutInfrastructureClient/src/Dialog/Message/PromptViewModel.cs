using System;
using Scout.Infrastructure.Client.Commands;

namespace Scout.Infrastructure.Client.Dialog.Message
{
    /// <summary>
    /// Asks the user for one line of text.
    /// </summary>
    public class PromptViewModel : ViewModelBase, IDialog
    {
        private string _text;

        public PromptViewModel(string title)
        {
            HeaderSettings = new DialogHeaderSettings(title);
            FooterSettings = new DialogFooterSettings(
                DialogButton.CreateOkButton(new DelegateCommand(() => Completed?.Invoke(this, new DialogResultEventArgs(true)))),
                DialogButton.CreateCancelButton(new DelegateCommand(() => Completed?.Invoke(this, new DialogResultEventArgs(false)))));
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        public DialogHeaderSettings HeaderSettings { get; }

        public DialogFooterSettings FooterSettings { get; }
    }
}
