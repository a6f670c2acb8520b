/*
 * Holds and validates the motor-hours values of the settings page for the motor-hours inspections
 * trigger. Each setter stores the value, raises change notifications and calls Validate, which
 * sets the base class's IsValid and ValidationText. The indexer gives the error text for one bound
 * field. Between-inspections must lie in 1 to 100000 hours, and until-next in 1 to 100000 hours
 * and strictly below between-inspections.
 */
using System;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Studio.Properties;
using Scout.Plugins.Notifications.Client.Triggers;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Triggers.InspectionsMh
{
    public sealed class CoreNotificationInspectionsMhTriggerSettingsViewModel : ViewModelBase, INotificationTriggerViewPage
    {
        #region Constants
        public int MotorhoursBetweenInspectionsMin { get { return 1; } }
        public int MotorhoursBetweenInspectionsMax { get { return 100000; } }
        public int MotorhoursUntilNextInspectionMin { get { return 1; } }
        public int MotorhoursUntilNextInspectionMax { get { return 100000; } }
        #endregion

        #region Members
        private int _motorhoursBetweenInspections;
        /// <summary>
        /// Raises the change for MotorhoursUntilNextInspection too, because its check and its error
        /// range use this value. For example, setting this to 40 with until-next at 50 makes
        /// until-next invalid.
        /// </summary>
        public int MotorhoursBetweenInspections { get { return _motorhoursBetweenInspections; } set { _motorhoursBetweenInspections = value; RaisePropertyChanged(nameof(MotorhoursBetweenInspections)); RaisePropertyChanged(nameof(MotorhoursUntilNextInspection)); Validate(); } }

        private int _motorhoursUntilNextInspection;
        public int MotorhoursUntilNextInspection { get { return _motorhoursUntilNextInspection; } set { _motorhoursUntilNextInspection = value; RaisePropertyChanged(nameof(MotorhoursUntilNextInspection)); Validate(); } }
        #endregion

        /// <summary>
        /// Between-inspections is set first, so until-next is still 0 during the first Validate and
        /// counts as invalid until its own setter and the closing Validate run.
        /// </summary>
        public CoreNotificationInspectionsMhTriggerSettingsViewModel(int motorhoursBetweenInspections, int motorhoursUntilNextInspection)
        {
            MotorhoursBetweenInspections = motorhoursBetweenInspections;
            MotorhoursUntilNextInspection = motorhoursUntilNextInspection;
            Validate();
        }

        public void Init()
        {
        }

        #region Validation
        private bool MotorhoursBetweenInspectionsIsValid { get { return MotorhoursBetweenInspections >= MotorhoursBetweenInspectionsMin
                                                                       && MotorhoursBetweenInspections <= MotorhoursBetweenInspectionsMax; } }
        /// <summary>
        /// Example: between 200 and until 50 passes, while until 200 fails the strict comparison.
        /// </summary>
        private bool MotorhoursUntilNextInspectionIsValid { get { return MotorhoursUntilNextInspection >= MotorhoursUntilNextInspectionMin
                                                                       && MotorhoursUntilNextInspection <= MotorhoursUntilNextInspectionMax
                                                                       && MotorhoursUntilNextInspection < MotorhoursBetweenInspections; } }

        private string MotorhoursBetweenInspectionsInvalidText { get { return $"{Resources.InspectionsMhTrigger_Error_InvalidMotorhoursBetween} ({MotorhoursBetweenInspectionsMin} - {MotorhoursBetweenInspectionsMax})"; } }
        /// <summary>
        /// The upper bound shown is Math.Min of between-inspections and 100000, so 200 hours
        /// between gives (1 - 200).
        /// </summary>
        private string MotorhoursUntilNextInspectionInvalidText { get { return $"{Resources.InspectionsMhTrigger_Error_InvalidMotorhoursUntil} ({MotorhoursUntilNextInspectionMin} - {Math.Min(MotorhoursBetweenInspections, MotorhoursUntilNextInspectionMax)})"; } }

        /// <summary>
        /// Unknown names and valid fields both give null, meaning no error for that field.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(MotorhoursBetweenInspections))
                    return MotorhoursBetweenInspectionsIsValid ? null : MotorhoursBetweenInspectionsInvalidText;

                if (columnName == nameof(MotorhoursUntilNextInspection))
                    return MotorhoursUntilNextInspectionIsValid ? null : MotorhoursUntilNextInspectionInvalidText;
                return null;
            }
        }

        /// <summary>
        /// If both checks fail, ValidationText holds only the until-next message because it is
        /// written last. On success it is an empty string.
        /// </summary>
        private void Validate()
        {
            bool valid = true;
            string text = string.Empty;

            if (!MotorhoursBetweenInspectionsIsValid)
            {
                text = MotorhoursBetweenInspectionsInvalidText;
                valid = false;
            }

            if (!MotorhoursUntilNextInspectionIsValid)
            {
                text = MotorhoursUntilNextInspectionInvalidText;
                valid = false;
            }

            IsValid = valid;
            ValidationText = text;
        }

        /// <summary>
        /// These explicit members hand the interface the base class's validation text and events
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
