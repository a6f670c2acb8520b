/*
 * Backs the details dialog for a single journal entry. It holds the entry's type, content, and
 * date and time as separate text fields under a header built from the entry's name. The footer has
 * a single OK button whose command raises Completed with a true result. If no timestamp is given,
 * Date and Time stay null.
 */
using System;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public sealed class NotificationJournalWindowViewModel : ViewModelBase, IDialog
    {
        public NotificationJournalWindowViewModel(string header, DateTime? timestamp, string typeName, string content)
        {
            // The OK command is always enabled.
            OkCommand = new DelegateCommand(OnOk, () => true);

            // The icon is a 16 by 16 image loaded through a relative resource path inside this
            // plugin assembly.
            DialogButton okButton =
                    new DialogButton
                    {
                        Command = OkCommand,
                        Icon = new DialogIcon(new Uri("/Scout.Plugins.Notifications.Client.Studio;component/Images/Apply16.png", UriKind.Relative), 16, 16),
                        Text = "OK",
                    };

            HeaderSettings = new DialogHeaderSettings(header);
            FooterSettings = new DialogFooterSettings(okButton);

            TypeName = typeName;
            Content = content;

            // The timestamp is split into a date with a two-digit year and a 24-hour time, so
            // 14:05:09 becomes the Time text and the day, month and yy become the Date text.
            if (timestamp.HasValue)
            {
                Date = timestamp.Value.ToString("dd.MM.yy");
                Time = timestamp.Value.ToString("HH:mm:ss");
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        public DelegateCommand OkCommand { get; }

        public string TypeName { get; }

        public string Content { get; }

        public string Time { get; }

        public string Date { get; }

        private void OnOk()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }
    }
}
