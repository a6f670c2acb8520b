/*
 * Backs a dialog for entering an addressee's name, email and phone number. Every setter re-runs
 * Validate, which stores IsValid and refreshes the commands, so Save (the OK button) is enabled
 * only for valid input. The indexer supplies per-field error text for binding validation. Save and
 * Cancel close the dialog by raising Completed with true or false, after which callers can read
 * the fields and use GetMailAddress for a normalized email.
 */
using System;
using System.Net.Mail;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Properties;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario.Addressees
{
    public class NotificationEditorVirtualAddresseeViewModel : ViewModelBase, IDialog
    {
        public NotificationEditorVirtualAddresseeViewModel(string name, string email, string phoneNumber)
        {
            SaveCommand = new DelegateCommand(Save, CanSave);
            CancelCommand = new DelegateCommand(Cancel);

            _name = name;
            _email = email;
            _phoneNumber = phoneNumber;

            var buttons = new[]
            {
                DialogButton.CreateOkButton(SaveCommand),
                DialogButton.CreateCancelButton(CancelCommand)
            };

            HeaderSettings = new DialogHeaderSettings(Properties.Resources.NotificationEditor_MessagesPage_VirtualAddresseeCreate_Title);
            FooterSettings = new DialogFooterSettings(buttons);

            // Validated once at construction so the OK button's state matches the initial values
            // before any edit.
            Validate();
        }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }

        private void Save()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private bool CanSave()
        {
            return IsValid;
        }

        private void Cancel()
        {
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        private void Validate()
        {
            // The three branches reduce to this rule: the input is valid when the email is
            // well-formed, or when the email is empty and a phone is given. Name is never checked,
            // and both fields empty fails every branch.
            if (string.IsNullOrEmpty(this.PhoneNumber) && this.IsMailAddressValid())
            {
                this.IsValid = true;
                this.SaveCommand?.RaiseCanExecuteChanged();
                this.CancelCommand?.RaiseCanExecuteChanged();
            }
            else if (string.IsNullOrEmpty(this.Email) && this.IsPhoneNumberValid())
            {
                this.IsValid = true;
                this.SaveCommand?.RaiseCanExecuteChanged();
                this.CancelCommand?.RaiseCanExecuteChanged();
            }
            else if (this.IsPhoneNumberValid() && this.IsMailAddressValid())
            {
                this.IsValid = true;
                this.SaveCommand?.RaiseCanExecuteChanged();
                this.CancelCommand?.RaiseCanExecuteChanged();
            }
            else
            {
                this.IsValid = false;
                this.SaveCommand?.RaiseCanExecuteChanged();
                this.CancelCommand?.RaiseCanExecuteChanged();
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings { get; }
        public DialogFooterSettings FooterSettings { get; }

        /// <summary>
        /// Returns error text only for a non-empty field that fails its check. An all-empty form
        /// therefore shows no field error even though Save is disabled.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Email) && !string.IsNullOrEmpty(Email) && !IsMailAddressValid())
                    return Resources.Validation_InvalidFormatError;
                if (columnName == nameof(PhoneNumber) && !string.IsNullOrEmpty(PhoneNumber) && !IsPhoneNumberValid())
                    return Resources.Validation_InvalidFormatError;
                return string.Empty;
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.Validate();
                RaisePropertyChanged(nameof(Name));
            }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(nameof(Email));
                this.Validate();
            }
        }

        private string _phoneNumber;

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                _phoneNumber = value;
                this.RaisePropertyChanged(nameof(PhoneNumber));
                this.Validate();
            }
        }

        public string GetMailAddress()
        {
            var emailText = Email;
            if (string.IsNullOrEmpty(emailText))
                return null;

            try
            {
                var parts = emailText.Trim().Split('@');

                if (parts.Length != 2)
                    return null;

                // Spaces around the @, as in "a @b.cd", survive these trims and are rejected by
                // the space checks below.
                var localPart = parts[0]?.TrimStart();
                var domainPart = parts[1]?.TrimEnd();

                if (string.IsNullOrEmpty(localPart) || localPart.Contains(" "))
                    return null;

                if (string.IsNullOrEmpty(domainPart) || domainPart.Contains(" "))
                    return null;

                var domainParts = domainPart.Split('.');
                if (domainParts.Length < 2)
                    return null;

                if (string.IsNullOrEmpty(domainParts[0]))
                    return null;

                if (string.IsNullOrEmpty(domainParts[1]))
                    return null;

                if (domainParts[1].Length < 2)
                    return null;

                var address = $"{localPart}@{domainPart}";
                // MailAddress throws FormatException for text it cannot parse, and the catch below
                // turns that into null.
                var addr = new MailAddress(address);

                if (string.IsNullOrEmpty(addr.User) || string.IsNullOrEmpty(addr.Host))
                    return null;

                return address;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool IsMailAddressValid()
        {
            return this.GetMailAddress() != null;
        }

        private bool IsPhoneNumberValid()
        {
            // Any non-empty text, including spaces or letters, counts as a valid phone number.
            return !string.IsNullOrEmpty(this.PhoneNumber);
        }
    }
}
