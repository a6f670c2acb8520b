/*
 * Builds the view model for a yes/no dialog that lists the unit and driver field masks enabled in
 * a FieldValidationCustomData and shows a scope name in its information text. The constructor
 * wires the Yes and No commands into the footer, stores the source data and then flattens each
 * enabled field into a UnitMaskModel or DriverMaskModel entry. GetFieldValidationCustomData
 * reverses that flattening and builds a new FieldValidationCustomData from the two lists. The
 * dialog host learns the user's choice only through the Completed event.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.Properties;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    /// <summary>
    /// Implements IDialog through the Completed event and the HeaderSettings and FooterSettings
    /// properties at the end of the class.
    /// </summary>
    public class CopyMasksDialogViewModel : ViewModelBase, IDialog
    {
        /// <summary>
        /// Flattened list of the enabled unit fields. InitUnitMasks rebuilds it from scratch and
        /// GetFieldValidationCustomData reads it back.
        /// </summary>
        private List<UnitMaskModel> unitMasks;
        private List<DriverMaskModel> driverMasks;
        private string information;
        /// <summary>
        /// Source data captured by the constructor. The two Init methods read their sections from
        /// it. GetFieldValidationCustomData never writes to it and returns a new object instead.
        /// </summary>
        private FieldValidationCustomData fieldValidationCustomData;

        /// <summary>
        /// The setter only swaps the list reference and raises no change notification itself, so a
        /// bound view sees a replacement list only if it reads the property again.
        /// </summary>
        public List<UnitMaskModel> UnitMasks
        {
            get { return unitMasks; }
            set { unitMasks = value; }
        }

        public List<DriverMaskModel> DriverMasks
        {
            get { return driverMasks; }
            set { driverMasks = value; }
        }

        public string Information
        {
            get { return information; }
            set { information = value; }
        }

        /// <summary>
        /// scopeName is used only for the Information text. The validation data is flattened once,
        /// here, into the two lists.
        /// </summary>
        public CopyMasksDialogViewModel(FieldValidationCustomData fieldValidationCustomData, string scopeName)
        {
            // The commands are created first because the footer buttons below take them. If the
            // footer were built before these assignments, both buttons would receive null
            // commands.
            SaveCommand = new DelegateCommand(Yes);
            CancelCommand = new DelegateCommand(No);
            this.headerSettings = new DialogHeaderSettings(Resources.tskSettingFieldsValidation);
            // Buttons are listed No first, then Yes. No raises Completed with false and Yes raises
            // it with true.
            this.footerSettings = new DialogFooterSettings(new[]
            {
                DialogButton.CreateNoButton(CancelCommand),
                DialogButton.CreateYesButton(SaveCommand),
            });
            // Must be assigned before the two Init calls, because they read their sections from
            // this field.
            this.fieldValidationCustomData = fieldValidationCustomData;
            this.InitUnitMasks();
            this.InitDriverMasks();
            // scopeName is substituted into the tskCopyMasks resource template. string.Format
            // throws FormatException if the template refers to a placeholder index beyond the
            // single argument.
            this.Information = string.Format(Resources.tskCopyMasks, scopeName);
        }

        /// <summary>
        /// Replaces UnitMasks with a new list holding one entry per checked unit field, in the
        /// fixed order Name, GarageNumber, StateNumber, VinNumber, Year. Unchecked fields are left
        /// out entirely, so their masks and messages are not carried. For example, with only
        /// IsNameChecked and IsYearChecked set, the list becomes [Name, Year]. Because the method
        /// is public, a later call discards whatever the list held.
        /// </summary>
        public void InitUnitMasks()
        {
            UnitFieldsValidationCustomData unitFieldsValidationCustomData = this.fieldValidationCustomData.UnitFieldsValidationCustomData;
            // A new list is created even when no field is checked, so in that case UnitMasks is
            // empty rather than null.
            this.UnitMasks = new List<UnitMaskModel>();
            if (unitFieldsValidationCustomData.IsNameChecked)
            {
                this.UnitMasks.Add(new UnitMaskModel
                {
                    FieldType = UnitMaskModel.UnitFieldType.Name,
                    Message = unitFieldsValidationCustomData.NameMessage,
                    Mask = unitFieldsValidationCustomData.NameMask,
                });
            }

            if (unitFieldsValidationCustomData.IsGarageNumberChecked)
            {
                this.UnitMasks.Add(new UnitMaskModel
                {
                    FieldType = UnitMaskModel.UnitFieldType.GarageNumber,
                    Message = unitFieldsValidationCustomData.GarageNumberMessage,
                    Mask = unitFieldsValidationCustomData.GarageNumberMask,
                });
            }

            if (unitFieldsValidationCustomData.IsStateNumberChecked)
            {
                this.UnitMasks.Add(new UnitMaskModel
                {
                    FieldType = UnitMaskModel.UnitFieldType.StateNumber,
                    Message = unitFieldsValidationCustomData.StateNumberMessage,
                    Mask = unitFieldsValidationCustomData.StateNumberMask,
                });
            }

            if (unitFieldsValidationCustomData.IsVinNumberChecked)
            {
                this.UnitMasks.Add(new UnitMaskModel
                {
                    FieldType = UnitMaskModel.UnitFieldType.VinNumber,
                    Message = unitFieldsValidationCustomData.VinNumberMessage,
                    Mask = unitFieldsValidationCustomData.VinNumberMask,
                });
            }

            if (unitFieldsValidationCustomData.IsYearChecked)
            {
                this.UnitMasks.Add(new UnitMaskModel
                {
                    FieldType = UnitMaskModel.UnitFieldType.Year,
                    Message = unitFieldsValidationCustomData.YearMessage,
                    Mask = unitFieldsValidationCustomData.YearMask,
                });
            }
        }

        /// <summary>
        /// Does for driver fields what InitUnitMasks does for unit fields, in the order LastName,
        /// FirstName, PatronymicName, PhoneNumber, Email. For example, if only IsEmailChecked is
        /// set, DriverMasks holds the single entry Email.
        /// </summary>
        public void InitDriverMasks()
        {
            DriverFieldsValidationCustomData driverFieldsValidationCustomData = this.fieldValidationCustomData.DriverFieldValidationCustomData;
            this.DriverMasks = new List<DriverMaskModel>();
            if (driverFieldsValidationCustomData.IsLastNameChecked)
            {
                this.DriverMasks.Add(new DriverMaskModel
                {
                    FieldType = DriverMaskModel.DriverFieldType.LastName,
                    Message = driverFieldsValidationCustomData.LastNameMessage,
                    Mask = driverFieldsValidationCustomData.LastNameMask,
                });
            }

            if (driverFieldsValidationCustomData.IsFirstNameChecked)
            {
                this.DriverMasks.Add(new DriverMaskModel
                {
                    FieldType = DriverMaskModel.DriverFieldType.FirstName,
                    Message = driverFieldsValidationCustomData.FirstNameMessage,
                    Mask = driverFieldsValidationCustomData.FirstNameMask,
                });
            }

            if (driverFieldsValidationCustomData.IsPatronymicNameChecked)
            {
                this.DriverMasks.Add(new DriverMaskModel
                {
                    FieldType = DriverMaskModel.DriverFieldType.PatronymicName,
                    Message = driverFieldsValidationCustomData.PatronymicNameMessage,
                    Mask = driverFieldsValidationCustomData.PatronymicNameMask,
                });
            }

            if (driverFieldsValidationCustomData.IsPhoneNumberChecked)
            {
                this.DriverMasks.Add(new DriverMaskModel
                {
                    FieldType = DriverMaskModel.DriverFieldType.PhoneNumber,
                    Message = driverFieldsValidationCustomData.PhoneNumberMessage,
                    Mask = driverFieldsValidationCustomData.PhoneNumberMask,
                });
            }

            if (driverFieldsValidationCustomData.IsEmailChecked)
            {
                this.DriverMasks.Add(new DriverMaskModel
                {
                    FieldType = DriverMaskModel.DriverFieldType.Email,
                    Message = driverFieldsValidationCustomData.EmailMessage,
                    Mask = driverFieldsValidationCustomData.EmailMask,
                });
            }
        }

        /// <summary>
        /// Inverts the Init methods. It starts from newly constructed unit and driver section
        /// objects, and for each list entry it copies Mask and Message into the matching field and
        /// sets that field's checked flag to true. Fields with no entry are left as the new objects
        /// construct them, so a field that was unchecked in the source comes back without its old
        /// mask or message. If two entries share a FieldType, the later one wins. A null UnitMasks
        /// or DriverMasks list makes the foreach throw.
        /// </summary>
        public FieldValidationCustomData GetFieldValidationCustomData()
        {
            UnitFieldsValidationCustomData unitFieldsValidationCustomData = new UnitFieldsValidationCustomData();
            DriverFieldsValidationCustomData driverFieldsValidationCustomData = new DriverFieldsValidationCustomData();
            foreach (UnitMaskModel unitMask in this.UnitMasks)
            {
                // The if blocks are independent rather than else-if. Each entry's FieldType equals
                // at most one of the tested values, so only one block runs per entry.
                if (unitMask.FieldType == UnitMaskModel.UnitFieldType.Name)
                {
                    unitFieldsValidationCustomData.NameMask = unitMask.Mask;
                    unitFieldsValidationCustomData.NameMessage = unitMask.Message;
                    unitFieldsValidationCustomData.IsNameChecked = true;
                }

                if (unitMask.FieldType == UnitMaskModel.UnitFieldType.GarageNumber)
                {
                    unitFieldsValidationCustomData.GarageNumberMask = unitMask.Mask;
                    unitFieldsValidationCustomData.GarageNumberMessage = unitMask.Message;
                    unitFieldsValidationCustomData.IsGarageNumberChecked = true;
                }

                if (unitMask.FieldType == UnitMaskModel.UnitFieldType.StateNumber)
                {
                    unitFieldsValidationCustomData.StateNumberMask = unitMask.Mask;
                    unitFieldsValidationCustomData.StateNumberMessage = unitMask.Message;
                    unitFieldsValidationCustomData.IsStateNumberChecked = true;
                }

                if (unitMask.FieldType == UnitMaskModel.UnitFieldType.VinNumber)
                {
                    unitFieldsValidationCustomData.VinNumberMask = unitMask.Mask;
                    unitFieldsValidationCustomData.VinNumberMessage = unitMask.Message;
                    unitFieldsValidationCustomData.IsVinNumberChecked = true;
                }

                if (unitMask.FieldType == UnitMaskModel.UnitFieldType.Year)
                {
                    unitFieldsValidationCustomData.YearMask = unitMask.Mask;
                    unitFieldsValidationCustomData.YearMessage = unitMask.Message;
                    unitFieldsValidationCustomData.IsYearChecked = true;
                }
            }

            // Driver entries are mapped in the same way, and the flags for any driver field
            // without an entry are left untouched.
            foreach (DriverMaskModel driverMask in this.DriverMasks)
            {
                if (driverMask.FieldType == DriverMaskModel.DriverFieldType.LastName)
                {
                    driverFieldsValidationCustomData.LastNameMask = driverMask.Mask;
                    driverFieldsValidationCustomData.LastNameMessage = driverMask.Message;
                    driverFieldsValidationCustomData.IsLastNameChecked = true;
                }

                if (driverMask.FieldType == DriverMaskModel.DriverFieldType.FirstName)
                {
                    driverFieldsValidationCustomData.FirstNameMask = driverMask.Mask;
                    driverFieldsValidationCustomData.FirstNameMessage = driverMask.Message;
                    driverFieldsValidationCustomData.IsFirstNameChecked = true;
                }

                if (driverMask.FieldType == DriverMaskModel.DriverFieldType.PatronymicName)
                {
                    driverFieldsValidationCustomData.PatronymicNameMask = driverMask.Mask;
                    driverFieldsValidationCustomData.PatronymicNameMessage = driverMask.Message;
                    driverFieldsValidationCustomData.IsPatronymicNameChecked = true;
                }

                if (driverMask.FieldType == DriverMaskModel.DriverFieldType.PhoneNumber)
                {
                    driverFieldsValidationCustomData.PhoneNumberMask = driverMask.Mask;
                    driverFieldsValidationCustomData.PhoneNumberMessage = driverMask.Message;
                    driverFieldsValidationCustomData.IsPhoneNumberChecked = true;
                }

                if (driverMask.FieldType == DriverMaskModel.DriverFieldType.Email)
                {
                    driverFieldsValidationCustomData.EmailMask = driverMask.Mask;
                    driverFieldsValidationCustomData.EmailMessage = driverMask.Message;
                    driverFieldsValidationCustomData.IsEmailChecked = true;
                }
            }

            // The result is a new object, and this method leaves the data passed to the
            // constructor unchanged.
            return new FieldValidationCustomData(unitFieldsValidationCustomData, driverFieldsValidationCustomData);
        }

        #region SaveCommand

        /// <summary>
        /// Backing field for SaveCommand. It is set once in the constructor through the private
        /// setter.
        /// </summary>
        private DelegateCommand saveCommnad;
        
        /// <summary>
        /// Команда сохранения
        /// </summary>
        public DelegateCommand SaveCommand
        {
            get { return this.saveCommnad; }
            private set { this.saveCommnad = value; }
        }
        #endregion

        #region CancelCommand

        private DelegateCommand cancelCommnad;

        /// <summary>
        /// Команда отмены
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get { return this.cancelCommnad; }
            private set { this.cancelCommnad = value; }
        }

        #endregion

        #region IDialog

        /// <summary>
        /// Raised by Yes and No. The host reads DialogResultEventArgs to tell which button was
        /// pressed.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        private void No()
        {
          // With no subscribers, pressing No does nothing, so the dialog closes only if the host
          // has attached a handler first.
          if (this.Completed != null)
            this.Completed.Invoke(this, new DialogResultEventArgs(false));
        }

        private void Yes()
        {
          // The true result here is the only signal that the user confirmed. Nothing else in the
          // class reacts to the Yes button.
          if (this.Completed != null)
            this.Completed.Invoke(this, new DialogResultEventArgs(true));
        }
        /// <summary>
        /// Both settings objects are built once in the constructor. As readonly fields they cannot
        /// be replaced after construction.
        /// </summary>
        private readonly DialogHeaderSettings headerSettings;
        private readonly DialogFooterSettings footerSettings;

        public DialogHeaderSettings HeaderSettings
        {
            get { return this.headerSettings; }
        }

        public DialogFooterSettings FooterSettings
        {
            get { return this.footerSettings; }
        }

        #endregion
    }
}
