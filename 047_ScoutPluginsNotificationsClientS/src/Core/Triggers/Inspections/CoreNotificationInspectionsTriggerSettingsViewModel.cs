/*
 * Holds and validates the two mileage values of the inspections trigger settings page. Each setter
 * stores its value, raises change notifications and reruns Validate, which sets the base class's
 * IsValid and ValidationText. The indexer gives the error text for one bound field.
 * Between-inspections must lie in 100 to 100000 km, and until-next in 1 to 100000 km and strictly
 * below between-inspections.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.Inspections
{
    public sealed class CoreNotificationInspectionsTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        #region Constants
        public int MileageBetweenInspectionsKmMin { get { return 100; } }
        public int MileageBetweenInspectionsKmMax { get { return 100000; } }
        public int MileageUntilNextInspectionKmMin { get { return 1; } }
        public int MileageUntilNextInspectionKmMax { get { return 100000; } }
        #endregion

        #region Members
        private int _mileageBetweenInspectionsKm;
        /// <summary>
        /// Also raises the change for MileageUntilNextInspectionKm, because that value's check and
        /// its error range depend on this one. For example, lowering this to 400 with until-next at
        /// 500 makes until-next invalid.
        /// </summary>
        public int MileageBetweenInspectionsKm { get { return _mileageBetweenInspectionsKm; } set { _mileageBetweenInspectionsKm = value; RaisePropertyChanged(nameof(MileageBetweenInspectionsKm)); RaisePropertyChanged(nameof(MileageUntilNextInspectionKm)); Validate(); } }

        private int _mileageUntilNextInspectionKm;
        public int MileageUntilNextInspectionKm { get { return _mileageUntilNextInspectionKm; } set { _mileageUntilNextInspectionKm = value; RaisePropertyChanged(nameof(MileageUntilNextInspectionKm)); Validate(); } }
        #endregion

        /// <summary>
        /// Between-inspections is set first while until-next is still 0, so the first validation
        /// flags until-next. The later setter and the final Validate replace that state.
        /// </summary>
        public CoreNotificationInspectionsTriggerSettingsViewModel(int mileageBetweenInspectionsKm, int mileageUntilNextInspectionKm)
        {
            MileageBetweenInspectionsKm = mileageBetweenInspectionsKm;
            MileageUntilNextInspectionKm = mileageUntilNextInspectionKm;
            Validate();
        }

        public void Init()
        {
        }

        #region Validation
        private bool MileageBetweenInspectionsKmIsValid { get { return MileageBetweenInspectionsKm >= MileageBetweenInspectionsKmMin
                                                                       && MileageBetweenInspectionsKm <= MileageBetweenInspectionsKmMax; } }
        private bool MileageUntilNextInspectionKmIsValid { get { return MileageUntilNextInspectionKm >= MileageUntilNextInspectionKmMin
                                                                       && MileageUntilNextInspectionKm <= MileageUntilNextInspectionKmMax
                                                                       && MileageUntilNextInspectionKm < MileageBetweenInspectionsKm; } }

        private string MileageBetweenInspectionsKmInvalidText { get { return $"{Resources.InspectionsTrigger_Error_InvalidMileageBetween} ({MileageBetweenInspectionsKmMin} - {MileageBetweenInspectionsKmMax})"; } }
        /// <summary>
        /// The upper bound shown is the smaller of between-inspections and the fixed maximum, so
        /// with 1000 km between, the text ends in (1 - 1000).
        /// </summary>
        private string MileageUntilNextInspectionKmInvalidText { get { return $"{Resources.InspectionsTrigger_Error_InvalidMileageUntil} ({MileageUntilNextInspectionKmMin} - {Math.Min(MileageBetweenInspectionsKm, MileageUntilNextInspectionKmMax)})"; } }

        /// <summary>
        /// Returns null for a valid field and for any other property name, so only the two mileage
        /// fields can show errors.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(MileageBetweenInspectionsKm))
                    return MileageBetweenInspectionsKmIsValid ? null : MileageBetweenInspectionsKmInvalidText;

                if (columnName == nameof(MileageUntilNextInspectionKm))
                    return MileageUntilNextInspectionKmIsValid ? null : MileageUntilNextInspectionKmInvalidText;
                return null;
            }
        }

        /// <summary>
        /// When both fields fail, only the until-next message is kept because it is assigned last.
        /// ValidationText is an empty string when all is valid.
        /// </summary>
        private void Validate()
        {
            bool valid = true;
            string text = string.Empty;

            if (!MileageBetweenInspectionsKmIsValid)
            {
                text = MileageBetweenInspectionsKmInvalidText;
                valid = false;
            }

            if (!MileageUntilNextInspectionKmIsValid)
            {
                text = MileageUntilNextInspectionKmInvalidText;
                valid = false;
            }

            IsValid = valid;
            ValidationText = text;
        }

        /// <summary>
        /// These explicit interface members pass on the base class's own validation text and events
        /// unchanged.
        /// </summary>
        string INotificationTriggerViewPage.ValidationText { get { return ValidationText; } }

        event EventHandler INotificationTriggerViewPage.IsValidChanged { add { IsValidChanged += value; } remove { IsValidChanged -= value; } }
        event EventHandler INotificationTriggerViewPage.ValidationTextChanged { add { ValidationTextChanged += value; } remove { ValidationTextChanged -= value; } }
        event EventHandler INotificationTriggerViewPage.IsBusyChanged { add { IsBusyChanged += value; } remove { IsBusyChanged -= value; } }
        event EventHandler INotificationTriggerViewPage.Changed { add { Changed += value; } remove { Changed -= value; } }
        #endregion Validation
    }
}
