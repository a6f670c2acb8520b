/*
 * Holds validation settings for five driver fields, each with a mask string, a warning message and
 * a checked flag. The three lookup methods map a DriverField to the matching property, falling
 * back to string.Empty or false for any value they do not list. GetDefaultData sets all five flags
 * and leaves masks and messages null, while IsDefaultData judges the default state from the masks
 * alone. Clone, Equals and GetHashCode each cover the same fifteen properties, so copies compare
 * equal and hash alike.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.CustomizableMasks.Data
{
    public class DriverFieldsValidationCustomData : ICustomData
    {
        /// <summary>
        /// Mask strings, one per driver field; they stay null until assigned, and IsDefaultData
        /// treats null and empty the same.
        /// </summary>
        public string LastNameMask { get; set; }

        public string FirstNameMask { get; set; }

        public string PatronymicNameMask { get; set; }

        public string PhoneNumberMask { get; set; }

        public string EmailMask { get; set; }


        /// <summary>
        /// Warning texts handed out by GetWarningMessage; they take no part in IsDefaultData.
        /// </summary>
        public string LastNameMessage { get; set; }

        public string FirstNameMessage { get; set; }

        public string PatronymicNameMessage { get; set; }

        public string PhoneNumberMessage { get; set; }

        public string EmailMessage { get; set; }


        /// <summary>
        /// Flags read by IsFieldChecked; a plain new instance has all five false, whereas
        /// GetDefaultData sets all five true.
        /// </summary>
        public bool IsLastNameChecked { get; set; }

        public bool IsFirstNameChecked { get; set; }

        public bool IsPatronymicNameChecked { get; set; }

        public bool IsPhoneNumberChecked { get; set; }

        public bool IsEmailChecked { get; set; }


        /// <summary>
        /// Every field checked, with masks and messages null, so the result passes IsDefaultData.
        /// </summary>
        public static DriverFieldsValidationCustomData GetDefaultData()
        {
            return new DriverFieldsValidationCustomData() { IsLastNameChecked = true,
                                                            IsFirstNameChecked = true,
                                                            IsPatronymicNameChecked = true,
                                                            IsPhoneNumberChecked = true,
                                                            IsEmailChecked = true };
        }

        /// <summary>
        /// Copies all fifteen properties into a new instance; strings are immutable and the rest
        /// are bools, so the copy shares no mutable state with the source.
        /// </summary>
        public ICustomData Clone()
        {
            return new DriverFieldsValidationCustomData
                       {
                           LastNameMask = LastNameMask,
                           FirstNameMask = FirstNameMask,
                           PatronymicNameMask = PatronymicNameMask,
                           PhoneNumberMask = PhoneNumberMask,
                           EmailMask = EmailMask,
                           LastNameMessage = LastNameMessage,
                           FirstNameMessage = FirstNameMessage,
                           PatronymicNameMessage = PatronymicNameMessage,
                           PhoneNumberMessage = PhoneNumberMessage,
                           EmailMessage = EmailMessage,
                           IsLastNameChecked = IsLastNameChecked,
                           IsFirstNameChecked = IsFirstNameChecked,
                           IsPatronymicNameChecked = IsPatronymicNameChecked,
                           IsPhoneNumberChecked = IsPhoneNumberChecked,
                           IsEmailChecked = IsEmailChecked
                       };
        }

        /// <summary>
        /// A listed field with no mask returns null, but a DriverField value outside the five
        /// cases, such as an out-of-range cast, returns string.Empty.
        /// </summary>
        public string GetMask(DriverField driverField)
        {
            switch (driverField)
            {
                case DriverField.LastName:
                    return LastNameMask;
                case DriverField.FirstName:
                    return FirstNameMask;
                case DriverField.PatronymicName:
                    return PatronymicNameMask;
                case DriverField.PhoneNumber:
                    return PhoneNumberMask;
                case DriverField.Email:
                    return EmailMask;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as GetMask: an unset message for a listed field is null, and an unlisted
        /// field gives string.Empty.
        /// </summary>
        public string GetWarningMessage(DriverField driverField)
        {
            switch (driverField)
            {
                case DriverField.LastName:
                    return LastNameMessage;
                case DriverField.FirstName:
                    return FirstNameMessage;
                case DriverField.PatronymicName:
                    return PatronymicNameMessage;
                case DriverField.PhoneNumber:
                    return PhoneNumberMessage;
                case DriverField.Email:
                    return EmailMessage;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Any field outside the five cases counts as unchecked.
        /// </summary>
        public bool IsFieldChecked(DriverField driverField)
        {
            switch (driverField)
            {
                case DriverField.LastName:
                    return IsLastNameChecked;
                case DriverField.FirstName:
                    return IsFirstNameChecked;
                case DriverField.PatronymicName:
                    return IsPatronymicNameChecked;
                case DriverField.PhoneNumber:
                    return IsPhoneNumberChecked;
                case DriverField.Email:
                    return IsEmailChecked;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Looks only at the masks: an instance with all five flags false and every message filled
        /// in still counts as default when no mask is set. A mask of "" counts the same as null.
        /// </summary>
        public bool IsDefaultData()
        {
            if (string.IsNullOrEmpty(LastNameMask)
                && string.IsNullOrEmpty(FirstNameMask)
                && string.IsNullOrEmpty(PatronymicNameMask)
                && string.IsNullOrEmpty(PhoneNumberMask)
                && string.IsNullOrEmpty(EmailMask))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null argument or an object of another type turns into null here, so the typed overload
        /// returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as DriverFieldsValidationCustomData);
        }

        /// <summary>
        /// Value equality over all fifteen properties, using the static string.Equals, which is
        /// ordinal and accepts null on either side. Adding a property means updating this,
        /// GetHashCode and Clone together, or equal-looking instances would stop comparing or
        /// hashing alike.
        /// </summary>
        public bool Equals(DriverFieldsValidationCustomData other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;

            if (string.Equals(LastNameMask, other.LastNameMask)
                && string.Equals(FirstNameMask, other.FirstNameMask)
                && string.Equals(PatronymicNameMask, other.PatronymicNameMask)
                && string.Equals(PhoneNumberMask, other.PhoneNumberMask)
                && string.Equals(EmailMask, other.EmailMask)
                && string.Equals(LastNameMessage, other.LastNameMessage)
                && string.Equals(FirstNameMessage, other.FirstNameMessage)
                && string.Equals(PatronymicNameMessage, other.PatronymicNameMessage)
                && string.Equals(PhoneNumberMessage, other.PhoneNumberMessage)
                && string.Equals(EmailMessage, other.EmailMessage)
                && IsLastNameChecked.Equals(other.IsLastNameChecked)
                && IsFirstNameChecked.Equals(other.IsFirstNameChecked)
                && IsPatronymicNameChecked.Equals(other.IsPatronymicNameChecked)
                && IsPhoneNumberChecked.Equals(other.IsPhoneNumberChecked)
                && IsEmailChecked.Equals(other.IsEmailChecked))
                return true;
            return false;
        }

        /// <summary>
        /// Folds the properties in the same order as Equals: each step multiplies the running value
        /// by 397 and XORs in the next hash. Null strings add 0, and unchecked lets the
        /// multiplication wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (LastNameMask != null ? LastNameMask.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (FirstNameMask != null ? FirstNameMask.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PatronymicNameMask != null ? PatronymicNameMask.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PhoneNumberMask != null ? PhoneNumberMask.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (EmailMask != null ? EmailMask.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (LastNameMessage != null ? LastNameMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (FirstNameMessage != null ? FirstNameMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PatronymicNameMessage != null ? PatronymicNameMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PhoneNumberMessage != null ? PhoneNumberMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (EmailMessage != null ? EmailMessage.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (IsLastNameChecked.GetHashCode());
                hashCode = (hashCode * 397) ^ (IsFirstNameChecked.GetHashCode());
                hashCode = (hashCode * 397) ^ (IsPatronymicNameChecked.GetHashCode());
                hashCode = (hashCode * 397) ^ (IsPhoneNumberChecked.GetHashCode());
                hashCode = (hashCode * 397) ^ (IsEmailChecked.GetHashCode());
                return hashCode;
            }
        }
    }
}
