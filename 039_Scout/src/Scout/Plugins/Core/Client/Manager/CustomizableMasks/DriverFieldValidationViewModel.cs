/*
 * Holds an editable, flat copy of a driver's field validation settings: a mask, a message and an
 * enabled flag for each of last name, first name, patronymic name, phone number and email. The
 * constructor copies values in from a DriverFieldsValidationCustomData and falls back to defaults
 * when given null. GetCustomData packs the current values back into a new instance.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CustomizableMasks.Data;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class DriverFieldValidationViewModel : ViewModelBase
    {
        /// <summary>
        /// All fifteen properties are auto-properties with no change notification of their own, so
        /// a view bound to them is not told about changes made from code.
        /// </summary>
        public string LastNameMask
        {
            get; set;
        }

        public string FirstNameMask
        {
            get; set;
        }

        public string PatronymicNameMask
        {
            get; set;
        }

        public string PhoneNumberMask
        {
            get; set;
        }

        public string EmailMask
        {
            get; set;
        }

        public string LastNameMessage
        {
            get; set;
        }

        public string FirstNameMessage
        {
            get; set;
        }

        public string PatronymicNameMessage
        {
            get; set;
        }

        public string PhoneNumberMessage
        {
            get; set;
        }

        public string EmailMessage
        {
            get; set;
        }

        public bool IsLastNameChecked
        {
            get; set;
        }

        public bool IsFirstNameChecked
        {
            get; set;
        }

        public bool IsPatronymicNameChecked
        {
            get; set;
        }

        public bool IsPhoneNumberChecked
        {
            get; set;
        }

        public bool IsEmailChecked
        {
            get; set;
        }

        /// <summary>
        /// Null input is replaced by GetDefaultData. Otherwise the values are read from the result
        /// of Clone rather than from the argument itself. That result is cast with as, so if it is
        /// not a DriverFieldsValidationCustomData, or if GetDefaultData returns null, customData is
        /// null. In that case every property keeps its default: null strings and false flags.
        /// </summary>
        public DriverFieldValidationViewModel(DriverFieldsValidationCustomData driverFieldValidationCustomData)
        {
            var customData = driverFieldValidationCustomData == null
                                 ? DriverFieldsValidationCustomData.GetDefaultData()
                                 : driverFieldValidationCustomData.Clone() as DriverFieldsValidationCustomData;
            if (customData != null)
            {
                this.LastNameMask = customData.LastNameMask;
                this.FirstNameMask = customData.FirstNameMask;
                this.PatronymicNameMask = customData.PatronymicNameMask;
                this.PhoneNumberMask = customData.PhoneNumberMask;
                this.EmailMask = customData.EmailMask;
                this.LastNameMessage = customData.LastNameMessage;
                this.FirstNameMessage = customData.FirstNameMessage;
                this.PatronymicNameMessage = customData.PatronymicNameMessage;
                this.PhoneNumberMessage = customData.PhoneNumberMessage;
                this.EmailMessage = customData.EmailMessage;
                this.IsLastNameChecked = customData.IsLastNameChecked;
                this.IsFirstNameChecked = customData.IsFirstNameChecked;
                this.IsPatronymicNameChecked = customData.IsPatronymicNameChecked;
                this.IsPhoneNumberChecked = customData.IsPhoneNumberChecked;
                this.IsEmailChecked = customData.IsEmailChecked;
            }
        }

        /// <summary>
        /// Returns a new object on each call and carries all fifteen values, including the mask and
        /// message of unchecked fields. Two calls yield two separate instances with equal values.
        /// </summary>
        public DriverFieldsValidationCustomData GetCustomData()
        {
            return new DriverFieldsValidationCustomData()
            {
                LastNameMask = this.LastNameMask,
                FirstNameMask = this.FirstNameMask,
                PatronymicNameMask = this.PatronymicNameMask,
                PhoneNumberMask = this.PhoneNumberMask,
                EmailMask = this.EmailMask,
                LastNameMessage = this.LastNameMessage,
                FirstNameMessage = this.FirstNameMessage,
                PatronymicNameMessage = this.PatronymicNameMessage,
                PhoneNumberMessage = this.PhoneNumberMessage,
                EmailMessage = this.EmailMessage,
                IsLastNameChecked = this.IsLastNameChecked,
                IsFirstNameChecked = this.IsFirstNameChecked,
                IsPatronymicNameChecked = this.IsPatronymicNameChecked,
                IsPhoneNumberChecked = this.IsPhoneNumberChecked,
                IsEmailChecked = this.IsEmailChecked
            };
        }
    }
}
