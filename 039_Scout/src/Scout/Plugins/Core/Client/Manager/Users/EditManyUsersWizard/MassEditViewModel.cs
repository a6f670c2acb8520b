using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Wizards;

namespace Scout.Plugins.Core.Client.Manager.Users.EditManyUsersWizard
{
    /// <summary>
    /// Wizard page where one replacement option is picked for each user property; the choices are
    /// copied to the shared context on moving on.
    /// </summary>
    public sealed class MassEditViewModel 
        : WizardPageViewModelBase
    {
        private readonly UserMassEditWizardContext _ProjectContext;

        /// <summary>
        /// Функция, определяющая, означает ли выбранный вариант замены доступность
        /// </summary>
        private readonly Func<string, bool> _IsEnableProvider;

        #region IsEnabled block

        /// <summary>
        /// Стандартные варианты замены
        /// </summary>
        private readonly ObservableCollection<string> _AvailableConfigIsEnabled;

        /// <summary>
        /// Выбранный вариант замены доступности 
        /// </summary>
        private string _SelectedConfigIsEnabled;

        #endregion

        #region IsTemplatedUser block

        /// <summary>
        /// Доступные варианты замены свойства IsTemplatedUser
        /// </summary>
        private readonly ObservableCollection<string> _AvailableConfigIsTemplatedUser;

        /// <summary>
        /// Выбранный вариант замены свойства IsTemplatedUser
        /// </summary>
        private string _SelectedConfigIsTemplatedUser;

        #endregion

        #region IsExtendedFunctionality block

        /// <summary>
        /// Стандартные варианты замены свойства расширенной функциональности
        /// </summary>
        private readonly ObservableCollection<string> _AvailableConfigIsExtendedFunctionality;

        /// <summary>
        /// Выбранный вариант замены свойства доступности расширенной функциональности
        /// </summary>
        private string _SelectedConfigIsExtendedFunctionality;

        #endregion


        /// <summary>
        /// Initializes a new instance of the <see cref="MassEditViewModel"/> class.
        /// </summary>
        /// <param name="context">Общий контекст-объект для передачи данных между страницами</param>
        /// <param name="isEnable">
        /// Функция, определяющая, означает ли вариант замены доступность
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// context
        /// or
        /// isEnable
        /// </exception>
        public MassEditViewModel(UserMassEditWizardContext context, Func<string, bool> isEnable)
        {
            // Both arguments are required: the context supplies the option lists and the provider
            // decides whether blocking applies.
            if (context == null) throw new ArgumentNullException("context");
            if (isEnable == null) throw new ArgumentNullException("isEnable");

            this._ProjectContext = context;
            this._IsEnableProvider = isEnable;

            // IsEnabled block
            this._AvailableConfigIsEnabled = new ObservableCollection<string>(_ProjectContext.AvailableConfigIsEnabled);

            // Is templated user
            this._AvailableConfigIsTemplatedUser = new ObservableCollection<string>(_ProjectContext.AvailableConfigIsTemplatedUser);

            //  Is Extended Functionality
            this._AvailableConfigIsExtendedFunctionality = new ObservableCollection<string>(_ProjectContext.AvailableConfigIsExtendedFunctionality);

            // Subscribed to its own notifications so validity is rechecked after every property
            // change.
            this.PropertyChanged += this._OnPropertyChanged;

            // Runs once up front because no selection exists yet and the page must start invalid.
            this._CheckPageIsValid();
        }

        /// <summary>
        /// Called when some standard or template UI field has been changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void _OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            this._CheckPageIsValid();

            // Only a change of the enable choice can show or hide the blocking reason input.
            if (args.PropertyName == "SelectedConfigIsEnabled")
            {
                // When the input becomes hidden, the description binding is refreshed; the stored
                // text itself is kept.
                if (this.IsBlockingDescriptionVisible == false)
                {
                    this.RaisePropertyChanged("BlockingDescription");
                }
                this.RaisePropertyChanged("IsBlockingDescriptionVisible");
            }
        }



        #region Bindings

        #region IsEnabled block

        /// <summary>
        /// Gets the available configuration is enabled.
        /// </summary>
        /// <value>
        /// The available configuration is enabled.
        /// </value>
        public ObservableCollection<string> AvailableConfigIsEnabled
        {
            get { return this._AvailableConfigIsEnabled; }
        }

        /// <summary>
        /// Gets or sets the configuration is enabled.
        /// </summary>
        /// <value>
        /// The configuration is enabled.
        /// </value>
        public string SelectedConfigIsEnabled
        {
            get
            {
                return this._SelectedConfigIsEnabled;
            }

            set
            {
                // No equality check here, so every assignment raises a notification and triggers
                // revalidation.
                this._SelectedConfigIsEnabled = value;
                this.RaisePropertyChanged("SelectedConfigIsEnabled");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is visible it blocking description input grid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is visible it blocking description input grid]; otherwise, <c>false</c>.
        /// </value>
        public bool IsBlockingDescriptionVisible
        {
            get
            {
                // Blocking input is shown only when an option is chosen and the provider says it
                // does not mean enabled; a null choice hides it.
                return this._SelectedConfigIsEnabled != null && this._IsEnableProvider(this._SelectedConfigIsEnabled) == false;
            }
        }

        /// <summary>
        /// Gets or sets the blocking description.
        /// </summary>
        /// <value>
        /// The blocking description.
        /// </value>
        public string BlockingDescription { get; set; }

        #endregion


        #region IsTemplatedUser block

        /// <summary>
        /// Gets the available configuration is templated user.
        /// </summary>
        /// <value>
        /// The available configuration is templated user.
        /// </value>
        public ObservableCollection<string> AvailableConfigIsTemplatedUser
        {
            get { return this._AvailableConfigIsTemplatedUser; }
        }

        /// <summary>
        /// Gets or sets the configuration is templated user.
        /// </summary>
        /// <value>
        /// The configuration is templated user.
        /// </value>
        public string SelectedConfigIsTemplatedUser
        {
            get
            {
                return this._SelectedConfigIsTemplatedUser;
            }

            set
            {
                this._SelectedConfigIsTemplatedUser = value;
                this.RaisePropertyChanged("SelectedConfigIsTemplatedUser");
            }
        }

        #endregion

        #region IsExtendedFunctionality block

        /// <summary>
        /// Gets the available configuration is extended functionality.
        /// </summary>
        /// <value>
        /// The available configuration is extended functionality.
        /// </value>
        public ObservableCollection<string> AvailableConfigIsExtendedFunctionality
        {
            get { return this._AvailableConfigIsExtendedFunctionality; }
        }

        /// <summary>
        /// Gets or sets the configuration is extended functionality.
        /// </summary>
        /// <value>
        /// The configuration is extended functionality.
        /// </value>
        public string SelectedConfigIsExtendedFunctionality
        {
            get
            {
                return this._SelectedConfigIsExtendedFunctionality;
            }

            set
            {
                this._SelectedConfigIsExtendedFunctionality = value;
                this.RaisePropertyChanged("SelectedConfigIsExtendedFunctionality");
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Checks the page is valid.
        /// </summary>
        private void _CheckPageIsValid()
        {
            // The page is valid once at least one of the three options is a non-empty string; all
            // empty or null means nothing to change.
            var isValid = (new[] { this.SelectedConfigIsEnabled, this.SelectedConfigIsTemplatedUser, this.SelectedConfigIsExtendedFunctionality }).Any(v => string.IsNullOrEmpty(v) == false);
            // IsValid is only assigned on a real change, avoiding repeat notifications that would
            // run this check again.
            if (this.IsValid != isValid)
            {
                this.IsValid = isValid;
            }
        }

        /// <summary>
        /// Действия при переходе
        /// </summary>
        /// <returns>
        /// Признак успешного перехода
        /// </returns>
        public override bool ApplyPageChanges()
        {
            // Copied to the shared context so later pages can use the choices; null means the
            // property is left unchanged.
            this._ProjectContext.SelectedConfigIsEnabled = this.SelectedConfigIsEnabled;
            this._ProjectContext.SelectedConfigIsTemplatedUser = this.SelectedConfigIsTemplatedUser;
            this._ProjectContext.SelectedConfigIsExtendedFunctionality = this.SelectedConfigIsExtendedFunctionality;

            // A reason typed earlier is dropped when the chosen option means enabled, so it never
            // reaches the context.
            this._ProjectContext.SelectedConfigBlockingDescription = this.IsBlockingDescriptionVisible ? this.BlockingDescription : null;
            // Moving on is allowed only when at least one option was chosen, although the context
            // is updated either way.
            return this.IsValid;
        }
    }
}
