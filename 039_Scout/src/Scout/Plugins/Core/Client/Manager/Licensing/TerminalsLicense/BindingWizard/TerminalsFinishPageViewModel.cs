/*
 * Sends the terminal changes made in the binding wizard when this page is reached. It diffs the
 * chosen terminals against a baseline held in the shared context and sends the difference through
 * the license service. It then shows a success or error header and, on success, moves that
 * baseline forward.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    using System;
    using System.Linq;

    using AsyncHelpers;

    using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Licensing;


    public class TerminalsFinishPageViewModel : WizardPageViewModelBase
    {
        #region Constructors and Destructors

        public TerminalsFinishPageViewModel(TerminalsWizardContext context)
        {
            _header = Resources.WizardBasic_sendrequest;
            _comment = "";

            _context = context;
        }
        #endregion

        #region Fields

        private readonly TerminalsWizardContext _context;

        private string _header;

        private string _headerBusyIndicator;

        private string _comment;

        #endregion

        #region Public Properties
        public string Header { get => _header; set { if (_header == value) return; _header = value; RaisePropertyChanged("Header"); } }

        public string BusyTitle { get => _headerBusyIndicator; set { _headerBusyIndicator = value; RaisePropertyChanged("BusyTitle"); } }

        public string Comment { get => _comment; set { if (_comment == value) return; _comment = value; RaisePropertyChanged("Comment"); } }

        #endregion

        #region Public Methods and Operators

        public override bool ApplyPageChanges()
        {
            return IsValid;
        }

        public override void Cancel() { }

        /// <summary>
        /// Every call starts a new send. SendLicense is async void, so this returns before the
        /// request ends, and its exceptions do not reach this caller.
        /// </summary>
        public override void OnNavigated()
        {
            SendLicense();
        }
        #endregion

        #region Methods

        private async void SendLicense()
        {            
            BusyTitle = Resources.UsersView_BusyIndicatorLoading; IsBusy = true;

            var terminals = _context.AddedTerminals;
            TerminalsLicenseBindingConfiguration bindingConfig = new TerminalsLicenseBindingConfiguration
            {
                Terminals = terminals
            };
            // For example, with InitiallyAddedTerminals {A,B} and AddedTerminals {B,C},
            // terminalsAdded is {C} and terminalsRemoved is {A}. Except also drops duplicates and
            // throws if either array is null.
            var terminalsAdded = terminals.Except(_context.InitiallyAddedTerminals).ToArray();
            var terminalsRemoved = _context.InitiallyAddedTerminals.Except(terminals).ToArray();

            // Adds any WrongTerminals to the removal list. Union keeps each device once, and a
            // null or empty array skips this step.
            if ((_context.WrongTerminals?.Length ?? 0) > 0)
            {
                terminalsRemoved = terminalsRemoved.Union(_context.WrongTerminals).ToArray();
            }

            var licenseTerminalsAssignment = new LicenseTerminalsAssignment(_context.BindingId, terminalsAdded, terminalsRemoved);

            LicensingOperationResponse resp = await LicenseService.GetInstance().AssignTerminals(licenseTerminalsAssignment);

            if (resp != null && resp.Success)
            {
                Header = Resources.WizardBasic_sendrequestsuccess;
                Comment = string.Empty;

                // Making the sent list the new baseline means a later send diffs against this
                // successful request rather than the list the wizard started with.
                _context.BindingConfiguration = bindingConfig;
                _context.InitiallyAddedTerminals = bindingConfig.Terminals.ToArray();
            }
            else
            {
                Header = Resources.WizardBasic_sendrequesterror;
                Comment = resp?.ErrorMessage ?? "";

                LogManager.ExceptionLog.Error(
                    $"Ошибка при добавлении терминалов для лицензии с ИД [{_context.BindingId}]" +
                    $"кол-во попыток {terminals?.Length}" +
                    $": {resp?.ErrorMessage}");
            }
            // Both paths reach this line, but if AssignTerminals throws, IsBusy stays true.
            IsBusy = false;
        }
        #endregion
    }
}
