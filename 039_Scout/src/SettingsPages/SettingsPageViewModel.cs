using System;
using RecalculationModels;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace SettingsPages
{
    /// <summary>
    /// Settings page.
    /// </summary>
    internal sealed class SettingsPageViewModel : WizardPageViewModelBase
    {
        /// <summary>
        /// The settings.
        /// </summary>
        private readonly UnitScopeModel _settings;

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime? StartDate
        {
            get { return this.StartDateValue; }
            set
            {
                // Skips the notification when the date is unchanged, which avoids redundant
                // re-validation by bindings.
                if (this.StartDateValue == value)
                {
                    return;
                }

                this.StartDateValue = value;
                this.RaisePropertyChanged(() => this.StartDate);
            }
        }

        /// <summary>
        /// The start date.
        /// </summary>
        public DateTime? StartDateValue;

        /// <summary>
        /// The validation error.
        /// </summary>
        private string _validationError;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsPageViewModel"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public SettingsPageViewModel(UnitScopeModel settings)
        {
            this._settings = settings;
        }

        /// <summary>
        /// Called when [init].
        /// </summary>
        public override void OnInit()
        {
            // Pulls the stored date into the page through the setter, so bound views are notified.
            this.StartDate = this._settings.StartDate;
        }

        /// <summary>
        /// Determines whether [is date valid].
        /// </summary>
        /// <returns>
        /// true - if the start date is valid; otherwise, false.
        /// </returns>
        public bool ValidateStartDate()
        {
            // A null date fails here before the comparison, and a date equal to or later than the
            // current local time is rejected.
            bool result = this.StartDate.HasValue && this.StartDate < DateTime.Now;
            // IsValid is updated on every check, so reading the indexer also changes whether the
            // step can be completed.
            this.IsValid = result;

            return result;
        }

        /// <summary>
        /// Applies the page changes.
        /// </summary>
        /// <returns>
        /// true - if changes are applied successfully; otherwise, false.
        /// </returns>
        public override bool ApplyPageChanges()
        {
            // Nothing is written back to the settings unless the date passes validation.
            if (!this.ValidateStartDate())
            {
                return false;
            }

            // Value is safe here only because the validation above rejected a null date.
            this._settings.StartDate = this.StartDate.Value;

            return true;
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public override void Cancel()
        {
        }

        /// <summary>
        /// Gets or sets the validation error.
        /// </summary>
        /// <value>
        /// The validation error.
        /// </value>
        public string ValidationError
        {
            get
            {
                return this._validationError;
            }

            set
            {
                if (this._validationError == value)
                {
                    return;
                }

                this._validationError = value;
                this.RaisePropertyChanged(() => this.ValidationError);
            }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="columnName">Name of the column.</param>
        /// <returns>
        /// The error validation.
        /// </returns>
        public override string this[string columnName]
        {
            get
            {
                string result = string.Empty;

                // Only StartDate is checked here, and every other column name is passed on to the
                // base class.
                if (columnName == GetPropertyName(() => this.StartDate))
                {
                    if (!this.ValidateStartDate())
                    {
                        result = Resources.Recalculation_SettingsPageViewModel_DateMax;
                    }
                }
                else
                {
                    result = base[columnName];
                }

                // Each lookup overwrites ValidationError, so it always holds the result of the
                // most recent column checked, even an empty one.
                this.ValidationError = result;
                return this.ValidationError;
            }
        }
    }
}
