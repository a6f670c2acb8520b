/* filepath: Modules/Reports/ReportScheduler/Wizard/Views/EmailsPageViewModel.cs */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    /// <summary>Кастомная страница виджета визарда: настройка получателей письма.</summary>
    public class EmailsPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// Set by the first OnInit call, after the context's recipients have been copied in, so
        /// later calls don't overwrite what the user has edited since.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Shared wizard context: OnInit reads the recipient arrays from it and ApplyPageChanges
        /// writes them back.
        /// </summary>
        private readonly SchedulerWizardContext _context;

        private string _newEmail;
        private string _newCopyEmail;
        private ObservableCollection<EmailItemViewModel> _emails;
        private ObservableCollection<EmailItemViewModel> _hiddenCopyEmails;
        private DelegateCommand _addCommand;
        private DelegateCommand<object> _deleteCommand;
        private DelegateCommand _addCopyCommand;
        private DelegateCommand<object> _deleteCopyCommand;

        public string NewEmail
        {
            get { return _newEmail; }
            set
            {
                string email = value;
                if (email != null)
                    email = email.Trim();
                if (_newEmail == email) 
                    return;
                _newEmail = email;
                RaisePropertyChanged("NewEmail");
                InvalidateCommands();
            }
        }
        /// <summary>
        /// Same trimming and change rules as NewEmail, for the pending hidden copy address that
        /// CanAddCopy checks.
        /// </summary>
        public string NewCopyEmail
        {
            get { return _newCopyEmail; }
            set
            {
                string copyEmail = value;
                if (copyEmail != null)
                    copyEmail = copyEmail.Trim();
                if (_newCopyEmail == copyEmail) 
                    return;
                _newCopyEmail = copyEmail;
                RaisePropertyChanged("NewCopyEmail");
                InvalidateCommands();
            }
        }

        /// <summary>Коллекция "Кому" писем.</summary>
        public ObservableCollection<EmailItemViewModel> Emails
        {
            get { return _emails; }
            private set { _emails = value; }
        }
        /// <summary>Коллекция "Скрытых копий" писем.</summary>
        public ObservableCollection<EmailItemViewModel> HiddenCopyEmails
        {
            get { return _hiddenCopyEmails; }
            private set { _hiddenCopyEmails = value; }
        }

        /// <summary>Команда добавления письма в коллекцию "Кому".</summary>
        public DelegateCommand AddCommand
        {
            get { return _addCommand; }
            private set { _addCommand = value; }
        }
        /// <summary>Команда удаления письма из коллекции "Кому".</summary>
        public DelegateCommand<object> DeleteCommand
        {
            get { return _deleteCommand; }
            private set { _deleteCommand = value; }
        }
        /// <summary>Команда добавления письма в коллекцию "Скрытых копий".</summary>
        public DelegateCommand AddCopyCommand
        {
            get { return _addCopyCommand; }
            private set { _addCopyCommand = value; }
        }
        /// <summary>Команда удаления письма из коллекции "Скрытых копий".</summary>
        public DelegateCommand<object> DeleteCopyCommand
        {
            get { return _deleteCopyCommand; }
            private set { _deleteCopyCommand = value; }
        }

        /// <summary>
        /// Both collections start empty so the commands, the validation indexer and IsValid can run
        /// before OnInit, which may replace them with the context's values.
        /// </summary>
        public EmailsPageViewModel(SchedulerWizardContext context)
        {
            _context = context;

            Emails = new ObservableCollection<EmailItemViewModel>();
            HiddenCopyEmails = new ObservableCollection<EmailItemViewModel>();

            AddCommand = new DelegateCommand(Add, CanAdd);
            DeleteCommand = new DelegateCommand<object>(Delete, CanDelete);

            AddCopyCommand = new DelegateCommand(AddCopy, CanAddCopy);
            DeleteCopyCommand = new DelegateCommand<object>(DeleteCopy, CanDeleteCopy);
        }

        /// <summary>
        /// Delete is enabled only for an object that is currently in Emails, using default
        /// equality; any other parameter, including null, disables it.
        /// </summary>
        private bool CanDelete(object email)
        {
            return Emails.Contains<object>(email);
        }
        private bool CanAdd()
        {
            return IsValidEmail(NewEmail) && Emails.All(x => x.Email != NewEmail);
        }
        private bool CanDeleteCopy(object email)
        {
            return HiddenCopyEmails.Contains<object>(email);
        }
        private bool CanAddCopy()
        {
            return IsValidEmail(NewCopyEmail) && HiddenCopyEmails.All(x => x.Email != NewCopyEmail);
        }

        /// <summary>
        /// Removes the given item and ignores anything that isn't an item. Commands are re-queried
        /// because a removal can make the pending NewEmail addable again, and CanCreate is notified
        /// because the recipient count changed.
        /// </summary>
        private void Delete(object email)
        {
            var emailVM = email as EmailItemViewModel;
            if (emailVM == null)
                return;
            Emails.Remove(emailVM);
            InvalidateCommands();
            RaisePropertyChanged("CanCreate");
        }
        /// <summary>
        /// Wraps the current text in a new item, then clears the input. Clearing goes through the
        /// NewEmail setter, which re-queries the commands and so disables Add until new text is
        /// typed.
        /// </summary>
        private void Add()
        {
            if (NewEmail == null)
                return;
            Emails.Add(new EmailItemViewModel(NewEmail));
            NewEmail = string.Empty;
            RaisePropertyChanged("CanCreate");
        }
        private void DeleteCopy(object email)
        {
            var emailVM = email as EmailItemViewModel;
            if (emailVM == null)
                return;
            HiddenCopyEmails.Remove(emailVM);
            InvalidateCommands();
            RaisePropertyChanged("CanCreate");
        }
        private void AddCopy()
        {
            if (NewCopyEmail == null)
                return;
            HiddenCopyEmails.Add(new EmailItemViewModel(NewCopyEmail));
            NewCopyEmail = string.Empty;
            RaisePropertyChanged("CanCreate");
        }

        /// <summary>
        /// Raises CanExecuteChanged on all four commands together, since any text or list change
        /// can flip several of them at once.
        /// </summary>
        private void InvalidateCommands()
        {
            AddCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            AddCopyCommand.RaiseCanExecuteChanged();
            DeleteCopyCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Both getters return new arrays of the address strings, in list order, which
        /// ApplyPageChanges stores in the context.
        /// </summary>
        public string[] GetEmails()
        {
            return Emails.Select(e => e.Email).ToArray();
        }
        public string[] GetHiddenEmails()
        {
            return HiddenCopyEmails.Select(e => e.Email).ToArray();
        }

        /// <summary>
        /// Replaces the Emails collection with items built from the given strings, in order; null
        /// leaves the current collection untouched. Because the instance is replaced rather than
        /// refilled, raising the Emails notification is what makes bindings pick up the new
        /// collection. The strings are not trimmed or validated here.
        /// </summary>
        private void SetEmails(string[] emails)
        {
            if (emails == null)
                return;

            var emailVms = new System.Collections.Generic.List<EmailItemViewModel>(emails.Length);
            foreach (var email in emails)
            {
                emailVms.Add(new EmailItemViewModel(email));
            }
            Emails = new ObservableCollection<EmailItemViewModel>(emailVms);
            RaisePropertyChanged("Emails");
            RaisePropertyChanged("CanCreate");
        }
        /// <summary>
        /// Same as SetEmails, for the hidden copy list and its HiddenCopyEmails notification.
        /// </summary>
        private void SetHiddenEmails(string[] emails)
        {
            if (emails == null)
                return;

            var emailVms = new System.Collections.Generic.List<EmailItemViewModel>(emails.Length);
            foreach (var email in emails)
            {
                emailVms.Add(new EmailItemViewModel(email));
            }
            HiddenCopyEmails = new ObservableCollection<EmailItemViewModel>(emailVms);
            RaisePropertyChanged("HiddenCopyEmails");
            RaisePropertyChanged("CanCreate");
        }

        /// <summary>
        /// Returns false for null, empty or whitespace text and for any exception from the match.
        /// Otherwise it applies a case-insensitive pattern: a quoted local part, or one that starts
        /// and ends with a letter or digit and has no doubled dots, then @, then either a bracketed
        /// four-part numeric literal or dotted labels ending in a label of two to twenty-four
        /// letters, digits or hyphens.
        /// </summary>
        private static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(email,
                    @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Реализация проверки ошибок ввода данных и правильности созданной виджетом конфигурации.</summary>
        public override string this[string columnName]
        {
            // Only NewEmail and NewCopyEmail are checked: blank text gets the "incorrect" message
            // and a string already in the matching list gets the "busy" message. Every other name,
            // and a malformed but non-blank address, returns an empty string; the format check
            // lives only in CanAdd and CanAddCopy.
            get
            {
                if (columnName == "NewEmail")
                {
                    if (string.IsNullOrWhiteSpace(NewEmail))
                        return Properties.Resources.EmailsViewModel_ValidationEmailIncorrect;
                    if (Emails.Any(e => e.Email == NewEmail))
                        return Properties.Resources.EmailsViewModel_ValidationEmailIsBusy;
                }
                if (columnName == "NewCopyEmail")
                {
                    if (string.IsNullOrWhiteSpace(NewCopyEmail))
                        return Properties.Resources.EmailsViewModel_ValidationEmailIncorrect;
                    if (HiddenCopyEmails.Any(e => e.Email == NewCopyEmail))
                        return Properties.Resources.EmailsViewModel_ValidationEmailIsBusy;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Loads the context's recipient lists on the first call only, so coming back to this page
        /// keeps the lists as the user left them.
        /// </summary>
        public override sealed void OnInit()
        {
            if (!_isInitialized)
            {
                SetEmails(_context.EMails);
                SetHiddenEmails(_context.BlindCopyEmails);
            }
            _isInitialized = true;
        }
        /// <summary>Показатель валидности страницы визарда.</summary>
        public override bool IsValid
        {
            // On top of the base check, the page needs at least one "To" address; the hidden copy
            // list may stay empty.
            get { return base.IsValid && Emails.Count > 0; }
        }
        /// <summary>Сохранение данных страницы визарда в визарде.</summary>
        public override sealed bool ApplyPageChanges()
        {
            // Always succeeds: it writes snapshots of both lists into the context, replacing
            // whatever arrays were there.
            _context.EMails = GetEmails();
            _context.BlindCopyEmails = GetHiddenEmails();
            return true;
        }
    }
}
