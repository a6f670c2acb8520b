/*
 * Backs an error dialog that shows a title, a message and, when an exception is supplied, a
 * detailed report. The constructor fixes the layout once: a warning icon for higher error levels,
 * and either four footer buttons (with an exception) or only Skip (without one). FormattedMessage
 * builds the report from version, OS, runtime and memory figures plus every exception in the
 * InnerException chain, then wraps it with SplitString. The send-mail and clipboard commands both
 * use that report. Skip and Shutdown end the dialog by raising Completed with true or false.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Email;
using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.Client.Dialog.Alert
{
    public class AlertViewModel : ViewModelBase, IDialog
    {
		#region 'Class properties'

		/// <summary>
		/// Raised only by the Skip (true) and Shutdown (false) commands; the null-conditional
		/// invoke lets those commands run with no subscriber attached.
		/// </summary>
		public event EventHandler<DialogResultEventArgs> Completed;
		public string Title { get; private set; }
        public string Message { get; private set; }
        /// <summary>
        /// Set once in the constructor and true only when an exception was passed; it chooses
        /// between the four-button and the Skip-only footer.
        /// </summary>
        public bool ShowDebugText { get; private set; }
        public ErrorLevel ErrorLevel { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// With no exception this returns the literal "NULL", while ExceptionMessage and StackTrace
        /// return an empty string in the same case.
        /// </summary>
        public string ExceptionType
        {
            get
            {
                if (Exception == null)
                    return "NULL";

                return Exception.GetType()
                    .ToString();
            }
        }

        public string ExceptionMessage
        {
            get
            {
                if (Exception == null)
                    return string.Empty;

                string message = Exception.Message;
                if (!string.IsNullOrEmpty(message))
                    return message;

                return string.Empty;
            }
        }

        public string StackTrace
        {
            get
            {
                if (Exception == null)
                    return string.Empty;

                string stackTrace = Exception.StackTrace;
                if (!string.IsNullOrEmpty(stackTrace))
                    return stackTrace;

                return string.Empty;
            }
        }

        public string OsVersion => Environment.OSVersion.ToString();

        public string DotNetVersion => Environment.Version.ToString();

        public string ProductVersion => VersionHelper.CurrentExeVersion.ToString();

        /// <summary>
        /// WorkingSet is the process working set in bytes; invariant culture keeps the digits the
        /// same whatever the user's locale.
        /// </summary>
        public string MemoryUsage => Environment.WorkingSet.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Rebuilt on every read, so memory usage and the other figures reflect the moment the mail
        /// is sent or the text is copied, not the moment the dialog opened.
        /// </summary>
        public string FormattedMessage
        {
            get
            {
                var builder = new StringBuilder();
                builder.Append(Properties.Resources.Alert_ScoutVersionLabel);
                builder.Append(": ");
                builder.Append(ProductVersion);
                builder.Append(Environment.NewLine);
                builder.Append(Properties.Resources.Alert_OSVersionLabel);
                builder.Append(": ");
                builder.Append(OsVersion);
                builder.Append(Environment.NewLine);
                builder.Append(Properties.Resources.Alert_DotNetVersionLabel);
                builder.Append(": ");
                builder.Append(DotNetVersion);
                builder.Append(Environment.NewLine);
                builder.Append(Properties.Resources.Alert_MemoryUsageLabel);
                builder.Append(": ");
                builder.Append(MemoryUsage);

                // Walks from the outermost exception inward through InnerException, adding one
                // block per level; with no exception the loop does nothing and the report holds
                // only the environment lines.
                for (Exception exception = Exception; exception != null; exception = exception.InnerException)
                {
                    AppendException(builder, exception);
                }

                string result = builder.ToString();

                // Wrapping runs over the whole report, so long stack-trace lines are also split at
                // about 100 characters.
                return SplitString(result);
            }
        }

        /// <summary>
        /// Each block starts with a line holding a single space. SplitString collapses any run of
        /// CR/LF into one break, so a truly empty line would vanish, but the space keeps a visible
        /// gap between blocks.
        /// </summary>
        static void AppendException(StringBuilder text, Exception exception)
        {
            text.Append(Environment.NewLine);
            text.Append(" ");
            text.Append(Environment.NewLine);
            text.Append(Properties.Resources.Alert_ExceptionMessageLabel);
            text.Append(": ");
            text.Append((string.IsNullOrEmpty(exception.Message)) ? string.Empty : exception.Message);
            text.Append(Environment.NewLine);
            text.Append(Properties.Resources.Alert_ExceptionTypeLabel);
            text.Append(": ");
            // Append(object) writes the type's ToString, which is its full name including
            // namespace.
            text.Append(exception.GetType());
            text.Append(Environment.NewLine);
            text.Append(" ");
            text.Append(Environment.NewLine);
            text.Append(Properties.Resources.Alert_StackTraceLabel);
            text.Append(": ");
            text.Append(string.IsNullOrEmpty(exception.StackTrace) ? string.Empty : exception.StackTrace);
        }

        public DelegateCommand SendMailCommand { get; private set; }

        public DelegateCommand CopyToClipboardCommand { get; private set; }

        public DelegateCommand SkipCommand { get; private set; }

        public DelegateCommand ShutdownCommand { get; private set; }

		#endregion

		#region 'Constructor'
		/// <summary>
		/// The exception is optional; passing null gives the plain Skip-only dialog with no debug
		/// report.
		/// </summary>
		public AlertViewModel(string title, string message, ErrorLevel errorLevel, Exception exception = null)
        {
            Title = title;
            Message = message;
			Exception = exception;
            ShowDebugText = Exception != null;
            ErrorLevel = errorLevel;

			SendMailCommand = new DelegateCommand(OnSendMailCommandExecute);
            CopyToClipboardCommand = new DelegateCommand(OnCopyToClipboardCommandExecute);
            SkipCommand = new DelegateCommand(SkipCommandExecute);
            ShutdownCommand = new DelegateCommand(ShutdownCommandExecute);

            // CanClose is turned off in the header; within this class only the Skip and Shutdown
            // commands raise Completed.
            this.HeaderSettings = new DialogHeaderSettings(title)
            {
                CanClose = false
            };

            // Relies on the ordering of ErrorLevel values: Warning and every level above it get
            // the warning icon, and lower levels get none.
            if (errorLevel >= ErrorLevel.Warning)
            {
                this.HeaderSettings.Icon = new DialogIcon(
                    new Uri(
                        "/Scout.Infrastructure.Client;component/Images/Alert/messagebox_warning_2704.png",
                        UriKind.Relative),
                    16, 16);
            }

            // Button widths differ per label (120, 135, 160, 160). In the Skip-only layout below,
            // the same Skip button is 170 wide.
            if (ShowDebugText)
            {
                var footerButtons = new[]
                    {
                        new DialogButton
                        {
                            Command = SendMailCommand,
                            Icon =
                                new DialogIcon(
                                new Uri(
                                    "/Scout.Infrastructure.Client;component/Images/Alert/Send16.png",
                                    UriKind.Relative),
                                16, 16),
                            Width = 120,
                            Height = 30,
                            Text = Properties.Resources.Alert_SendMessageCommand
                        },
                        new DialogButton
                        {
                            Command = CopyToClipboardCommand,
                            Icon =
                                new DialogIcon(
                                new Uri(
                                    "/Scout.Infrastructure.Client;component/Images/Alert/Copy16.png",
                                    UriKind.Relative),
                                16, 16),
                            Width = 135,
                            Height = 30,
                            Text = Properties.Resources.Alert_CopyToClipboardCommand
                        },
                        new DialogButton
                        {
                            Command = SkipCommand,
                            Icon =
                                new DialogIcon(
                                new Uri(
                                    "/Scout.Infrastructure.Client;component/Images/Alert/Apply16.png",
                                    UriKind.Relative),
                                16, 16),
                            Width = 160,
                            Height = 30,
                            Text = Properties.Resources.Alert_SkipCommand
                        },
                        new DialogButton
                        {
                            Command = ShutdownCommand,
                            Icon =
                                new DialogIcon(
                                new Uri(
                                    "/Scout.Infrastructure.Client;component/Images/Alert/Delete16.png",
                                    UriKind.Relative),
                                16, 16),
                            Width = 160,
                            Height = 30,
                            Text = Properties.Resources.Alert_ShutdownCommand
                        }
                    };

                FooterSettings = new DialogFooterSettings(footerButtons);
            }
            else
            {
                var footerButtons = new[]
                    {
                        new DialogButton
                        {
                            Command = SkipCommand,
                            Icon =
                                new DialogIcon(
                                new Uri(
                                    "/Scout.Infrastructure.Client;component/Images/Alert/Apply16.png",
                                    UriKind.Relative),
                                16, 16),
                            Width = 170,
                            Height = 30,
                            Text = Properties.Resources.Alert_SkipCommand
                        }
                    };

                FooterSettings = new DialogFooterSettings(footerButtons);
            }
        }
	    #endregion

		#region 'Private methods'

		/// <summary>
		/// Produces lines of at most 100 characters, unless a word has to be finished. If CR or LF
		/// appears first, the whole run of CR/LF is skipped and the line ends, so blank lines are
		/// dropped. If 100 characters are copied first, copying continues up to the next space, CR
		/// or LF, and that whole run is skipped, so words are never cut. For example, a
		/// 105-character line with a space at index 102 becomes 102 characters, a break, and then
		/// the last 2 characters. Every output line, including the last, ends with "\r\n", and an
		/// empty input returns an empty string.
		/// </summary>
		private string SplitString(string text)
        {
            var position = 0;
            var builder = new StringBuilder();
            while (position < text.Length)
            {
                var charsAfterLastNewLine = 0;
                var wrapByNewLine = false;
                // The first pass stops at the 100-character limit, at the end of the text, or at
                // the first newline. A break at a newline sets wrapByNewLine, so the
                // word-completion pass is skipped.
                for (;
                    position < text.Length &&
                    charsAfterLastNewLine < 100;
                    ++position, ++charsAfterLastNewLine)
                {
                    if ((text[position] == '\r') || (text[position] == '\n'))
                    {
                        while ((position < text.Length) &&
                               (text[position] == '\r' || text[position] == '\n'))
                        {
                            ++position;
                        }

                        wrapByNewLine = true;
                        break;
                    }

                    builder.Append(text[position]);
                }
                if (!wrapByNewLine)
                {
                    // Runs only when the 100-character limit was hit. It finishes the current
                    // word, and it also consumes any leading spaces of the next line, so the next
                    // output line never starts with a space.
                    for (;
                        position < text.Length;
                        ++position)
                    {
                        if ((text[position] == ' ') ||
                            (text[position] == '\r') ||
                            (text[position] == '\n'))
                        {
                            while ((position < text.Length) &&
                                (text[position] == ' ' ||
                                 text[position] == '\r' ||
                                 text[position] == '\n'))
                            {
                                ++position;
                            }

                            break;
                        }

                        builder.Append(text[position]);
                    }
                }

                // A single CRLF closes each output line, whichever of the two passes ended it.
                builder.Append("\r\n");
            }

            return builder.ToString();
        }

        /// <summary>
        /// Mails the same report that the clipboard command copies, using the resource title. The
        /// repository is looked up from the RepositoryController singleton each time the command
        /// runs.
        /// </summary>
        private void OnSendMailCommandExecute()
        {
            var message = new EmailMessage(Properties.Resources.Alert_MailTitle, FormattedMessage, false);
            IEmailRepository repo = RepositoryController.Instance.GetRepository<IEmailRepository>();
            repo.SendMessage(message);
        }

        private void OnCopyToClipboardCommandExecute()
        {
            // Copies the rebuilt, wrapped report, so the pasted text matches what would be mailed
            // at that moment.
            Clipboard.SetText(FormattedMessage);
        }

        private void SkipCommandExecute()
        {
            // When an exception exists, a further alert is shown before Completed is raised with
            // true; the plain Skip-only dialog completes directly.
            if (Exception != null)
            {
                DialogHelper.ShowAlertMessage(
                    Properties.Resources.Alert_SkipCommandAlert);
            }

            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private void ShutdownCommandExecute()
        {
            // Completes with false, the only path in this class that reports a negative result.
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        #endregion

        /// <summary>
        /// Assigned only in the constructor, to either the four-button or the Skip-only footer, and
        /// never changed afterwards.
        /// </summary>
        public DialogFooterSettings FooterSettings { get; private set; }

        public DialogHeaderSettings HeaderSettings { get; private set; }
    }
}
