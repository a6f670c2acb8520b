/*
 * Backs an add-or-edit dialog for a report template. It copies the DTO's name and description into
 * bindable properties and requires the name to be non-empty. On OK it writes the edits back into
 * the same DTO, then raises Completed with true. Cancel raises Completed with false and leaves the
 * DTO untouched. Each change to Name re-queries the OK command, so the button's enabled state
 * follows validation.
 */
namespace ReportTemplateDialogs
{
    using System;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Converters;
    using Scout.Infrastructure.Client.Dialog;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Reports.Templates;

    internal sealed class ReportTemplateDialogViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Holds the DTO being edited; it receives the edits only when OK is accepted, and
        /// GetReportTemplate returns this same instance.
        /// </summary>
        private ReportTemplateDto _dto;
        private string _name;
        private string _description;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _okCommand;
        private EventHandler<DialogResultEventArgs> _completed;
        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;

        public string Name
        {
            get => _name;
            set
            {
                // Skipping equal values avoids a redundant notification, which for Name would also
                // re-query the OK command.
                if (_name == value)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public DelegateCommand GetCancelCommand()
        {
            return _cancelCommand;
        }

        public void SetCancelCommand(DelegateCommand value)
        {
            _cancelCommand = value;
        }

        public DelegateCommand GetOkCommand()
        {
            return _okCommand;
        }

        public void SetOkCommand(DelegateCommand value)
        {
            _okCommand = value;
        }

        /// <summary>
        /// Only Name is checked, so any Description, including null, counts as valid.
        /// </summary>
        public override bool IsValid => Validate(nameof(Name), out _);

        public ReportTemplateDialogViewModel(ReportTemplateDto dto)
        {
            // With no current session, the constructor returns at once: the DTO, commands, header,
            // footer and the property-change hook all stay unset.
            if (ScoutServerConnection.Instance.CurrentSession == null)
            {
                return;
            }

            _dto = dto;

            SetOkCommand(new DelegateCommand(ExecuteAcceptCommand, CanExecuteAcceptCommand));
            SetCancelCommand(new DelegateCommand(ExecuteCancelCommand));

            // A null DTO or one reporting IsNew gets the add title; any other gets the edit title.
            string title = _dto == null || _dto.IsNew()
                ? Resources.ReportTemplatesViewModel_AddReportTemplateTitle
                : Resources.ReportTemplatesViewModel_EditReportTemplateTitle;

            _headerSettings = new DialogHeaderSettings(title);
            DialogButton[] dialogButtons = new DialogButton[]
            {
                DialogButton.CreateOkButton(GetOkCommand(), false),
                DialogButton.CreateCancelButton(GetCancelCommand(), false)
            };

            _footerSettings = new DialogFooterSettings(dialogButtons);

            // Runs before the PropertyChanged hook is attached, so loading the initial Name does
            // not go through OnPropertyChanged.
            SetupUIData();

            PropertyChanged += OnPropertyChanged;
        }

        public ReportTemplateDto GetReportTemplate()
        {
            return _dto;
        }

        private void OnPropertyChanged(object _, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Name))
            {
                // Lets the OK button re-evaluate CanExecuteAcceptCommand whenever the name
                // changes.
                GetOkCommand()?.RaiseCanExecuteChanged();
            }
        }

        private void SetupUIData()
        {
            // Substitutes an empty DTO for a null one, so a dialog opened for adding still has an
            // object to fill and return.
            if (_dto == null)
            {
                _dto = new ReportTemplateDto();
            }

            Name = _dto.Name;
            Description = _dto.Description;
        }

        private void ExecuteAcceptCommand()
        {
            // IsBusy guards against the accept running again while the Completed handlers are
            // still running.
            if (IsBusy)
            {
                return;
            }

            if (!IsValid)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // The edits are copied into the DTO only here, so cancelling leaves the caller's
                // DTO as it was.
                _dto.Name = Name;
                _dto.Description = Description;

                var handler = _completed;
                handler?.Invoke(this, new DialogResultEventArgs(true));
            }
            finally
            {
                // Reset in finally so a throwing handler cannot leave the dialog stuck as busy.
                IsBusy = false;
            }
        }

        private bool CanExecuteAcceptCommand()
        {
            return IsValid;
        }

        private void ExecuteCancelCommand()
        {
            _completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        private bool Validate(string propertyName, out string message)
        {
            message = null;

            if (propertyName == nameof(Name))
            {
                // For example, Name "" or null yields Resources.Validation_EmptyField and a false
                // result, while any other property name always passes with a null message.
                message = string.IsNullOrEmpty(Name)
                    ? Resources.Validation_EmptyField
                    : null;
            }

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Returns null for a valid property and the validation message otherwise, so only an empty
        /// Name produces an error text.
        /// </summary>
        public override string this[string propertyName]
        {
            get => Validate(propertyName, out var message)
                ? null
                : message;
        }

        /// <summary>
        /// Explicit accessors store subscribers in _completed, which both command handlers invoke.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed
        {
            add => _completed += value;
            remove => _completed -= value;
        }

        public DialogHeaderSettings HeaderSettings => _headerSettings;

        public DialogFooterSettings FooterSettings => _footerSettings;
    }
}
