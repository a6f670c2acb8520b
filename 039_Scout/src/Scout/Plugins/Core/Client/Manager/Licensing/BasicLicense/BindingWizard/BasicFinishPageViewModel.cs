/*
 * Performs the final step of the basic license binding wizard: when the page is shown, it works
 * out which terminals to add to and remove from the license binding, sends that assignment to the
 * license service, and reports the outcome through Header and Comment. It reads BindingId,
 * AddedTerminals, InitiallyAddedTerminals and WrongTerminals from the shared BasicWizardContext.
 * On success it writes BindingConfiguration and InitiallyAddedTerminals back to the context, so a
 * later run compares against what was sent rather than the original list. While the request is
 * pending, IsBusy shows a busy indicator titled by BusyTitle.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System;
    using System.Linq;
    using AsyncHelpers;
    using Scout.CoreLicenses.Infrastructure.BasicLicense;
    using Scout.Infrastructure.Devices;
    using Scout.Infrastructure.Logging;
    using Scout.Infrastructure.Client.Wizards;
    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Licensing;

    /// <summary>
    /// View model for <see cref="BasicFinishPageView"/>.
    /// </summary>
    public class BasicFinishPageViewModel : WizardPageViewModelBase
    {
        #region Private fields

        /// <summary>
        /// Wizard context.
        /// </summary>
        private readonly BasicWizardContext context;

        /// <summary>
        /// Title of panel.
        /// </summary>
        private string header;

        /// <summary>
        /// Title for busy indicator.
        /// </summary>
        private string busyTitle;

        /// <summary>
        /// Message with error.
        /// </summary>
        private string comment;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets title of panel.
        /// </summary>
        public string Header
        {
            get
            {
                return this.header;
            }

            set
            {
                // An equal value returns early, so bindings are notified only on a real change.
                if (this.header == value)
                {
                    return;
                }

                this.header = value;
                this.RaisePropertyChanged(nameof(this.Header));
            }
        }

        /// <summary>
        /// Gets or sets title for busy indicator.
        /// </summary>
        public string BusyTitle
        {
            get
            {
                return this.busyTitle;
            }

            set
            {
                // Unlike Header and Comment, this setter raises the notification even when the
                // value is unchanged.
                this.busyTitle = value;
                this.RaisePropertyChanged(nameof(this.BusyTitle));
            }
        }

        /// <summary>
        /// Gets or sets message with error.
        /// </summary>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                if (this.comment == value)
                {
                    return;
                }

                this.comment = value;
                this.RaisePropertyChanged(nameof(this.Comment));
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicFinishPageViewModel"/> class.
        /// </summary>
        /// <param name="context">Wizard context.</param>
        public BasicFinishPageViewModel(BasicWizardContext context)
        {
            // The header starts as the send-request text and is replaced with a success or error
            // text once OnNavigated gets a response.
            this.header = Resources.WizardBasic_sendrequest;
            this.comment = string.Empty;
            this.context = context;
        }

        #region Wizard page view model contract

        /// <summary>
        /// Called when page was navigated.
        /// </summary>
        public override async void OnNavigated()
        {
            this.BusyTitle = Resources.UsersView_BusyIndicatorLoading;
            this.IsBusy = true;

            // Clone gives this method its own array, so later replacement of entries in the
            // context's array does not alter the terminals sent or stored.
            var addedTerminals = (DeviceId[])this.context.AddedTerminals.Clone();

            var bindingConfiguration = new BasicLicenseBindingConfiguration()
            {
                Terminals = addedTerminals
            };

            // Set differences against the initial binding; for example, initial {A,B} and added
            // {B,C} give assign {C} and remove {A}.
            var terminalsToAssign = addedTerminals.Except(this.context.InitiallyAddedTerminals).ToArray();
            var terminalsToRemove = this.context.InitiallyAddedTerminals.Except(addedTerminals).ToArray();
            // A null WrongTerminals makes the comparison false, so both null and empty arrays skip
            // the merge.
            if (this.context.WrongTerminals?.Length > 0)
            {
                // Union adds the wrong terminals without duplicates; for example, remove {A} with
                // wrong {A,D} gives {A,D}.
                terminalsToRemove = terminalsToRemove.Union(this.context.WrongTerminals).ToArray();
            }

            var assignment = new LicenseTerminalsAssignment(
                this.context.BindingId,
                terminalsToAssign,
                terminalsToRemove);

            var response = await LicenseService.GetInstance().AssignTerminals(assignment);
            // A null response is handled as a failure, the same as Success being false.
            if (response?.Success == true)
            {
                this.Header = Resources.WizardBasic_sendrequestsuccess;
                this.Comment = string.Empty;

                this.context.BindingConfiguration = bindingConfiguration;
                // The sent list becomes the new baseline for the next add and remove calculation.
                this.context.InitiallyAddedTerminals = bindingConfiguration.Terminals.ToArray();
            }
            else
            {
                this.Header = Resources.WizardBasic_sendrequesterror;
                // With no response there is no error text to show, so only the error header is
                // set.
                this.Comment = response == null ? string.Empty : response.ErrorMessage;

                LogManager.ExceptionLog.Error(
                    $"Could not bind license with id {this.context.BindingId}. {addedTerminals.Length} terminals have been sent. " +
                    $"Binding operation failed with following message: {response?.ErrorMessage}");
            }

            this.IsBusy = false;
        }

        /// <summary>
        /// Called before page change.
        /// </summary>
        /// <returns>If false - page should not be changed.</returns>
        public override bool ApplyPageChanges()
        {
            // The page can be left only when the base class reports it as valid.
            return this.IsValid;
        }

        /// <summary>
        /// Include cancelation logic of page changes.
        /// </summary>
        public override void Cancel()
        {
        }

        #endregion
    }
}
