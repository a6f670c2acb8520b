/*
 * Holds validation settings for five unit fields, each with a mask string, a warning message and a
 * checked flag. The lookup methods map a UnitField to the matching property and fall back to
 * string.Empty or false for any value they do not list. GetDefaultData sets every flag, and
 * IsDefaultData judges the default state from the masks alone. Clone, Equals and GetHashCode each
 * span the same fifteen properties in the same order, and the reader and writer use that order
 * too.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.CustomizableMasks.Data
{
    public class UnitFieldsValidationCustomData : ICustomData
    {
        /// <summary>
        /// Mask strings, one per unit field; they stay null until assigned, and IsDefaultData
        /// treats null and empty alike.
        /// </summary>
        public string NameMask { get; set; }

        public string GarageNumberMask { get; set; }

        public string StateNumberMask { get; set; }

        public string VinNumberMask { get; set; }

        public string YearMask { get; set; }


        /// <summary>
        /// Warning texts returned by GetWarningMessage; they do not affect IsDefaultData.
        /// </summary>
        public string NameMessage { get; set; }

        public string GarageNumberMessage { get; set; }

        public string StateNumberMessage { get; set; }

        public string VinNumberMessage { get; set; }

        public string YearMessage { get; set; }


        /// <summary>
        /// Flags read by IsFieldChecked; false on a plain new instance, all five true from
        /// GetDefaultData.
        /// </summary>
        public bool IsNameChecked { get; set; }

        public bool IsGarageNumberChecked { get; set; }

        public bool IsStateNumberChecked { get; set; }

        public bool IsVinNumberChecked { get; set; }

        public bool IsYearChecked { get; set; }

        /// <summary>
        /// A listed field whose mask was never set returns null, while a UnitField value outside
        /// the five cases returns string.Empty.
        /// </summary>
        public string GetMask(UnitField unitField)
        {

            switch (unitField)
            {
                case UnitField.Name:
                    return NameMask;
                case UnitField.GarageNumber:
                    return GarageNumberMask;
                case UnitField.StateNumber:
                    return StateNumberMask;
                case UnitField.VinNumber:
                    return VinNumberMask;
                case UnitField.Year:
                    return YearMask;
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Mirrors GetMask: an unset message for a listed field is null, and an unlisted field
        /// gives string.Empty.
        /// </summary>
        public string GetWarningMessage(UnitField unitField)
        {

            switch (unitField)
            {
                case UnitField.Name:
                    return NameMessage;
                case UnitField.GarageNumber:
                    return GarageNumberMessage;
                case UnitField.StateNumber:
                    return StateNumberMessage;
                case UnitField.VinNumber:
                    return VinNumberMessage;
                case UnitField.Year:
                    return YearMessage;
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Any field outside the five cases counts as unchecked.
        /// </summary>
        public bool IsFieldChecked(UnitField unitField)
        {

            switch (unitField)
            {
                case UnitField.Name:
                    return IsNameChecked;
                case UnitField.GarageNumber:
                    return IsGarageNumberChecked;
                case UnitField.StateNumber:
                    return IsStateNumberChecked;
                case UnitField.VinNumber:
                    return IsVinNumberChecked;
                case UnitField.Year:
                    return IsYearChecked;
                default:
                    return false;
            }

        }

        /// <summary>
        /// All five fields checked, with masks and messages null, so the result passes
        /// IsDefaultData.
        /// </summary>
        public static UnitFieldsValidationCustomData GetDefaultData()
        {
            return new UnitFieldsValidationCustomData()
                       {
                          IsNameChecked = true,
                          IsGarageNumberChecked = true,
                          IsStateNumberChecked = true,
                          IsVinNumberChecked = true,
                          IsYearChecked = true
                       };
        }

        /// <summary>
        /// Copies all fifteen properties into a new instance; the values are strings and bools, so
        /// the copy shares no mutable state with the source.
        /// </summary>
        public ICustomData Clone()
        {
            return new UnitFieldsValidationCustomData
                       {
                           NameMask = NameMask,
                           GarageNumberMask = GarageNumberMask,
                           StateNumberMask = StateNumberMask,
                           VinNumberMask = VinNumberMask,
                           YearMask = YearMask,
                           NameMessage = NameMessage,
                           GarageNumberMessage = GarageNumberMessage,
                           StateNumberMessage = StateNumberMessage,
                           VinNumberMessage = VinNumberMessage,
                           YearMessage = YearMessage,
                           IsNameChecked = IsNameChecked,
                           IsGarageNumberChecked = IsGarageNumberChecked,
                           IsStateNumberChecked = IsStateNumberChecked,
                           IsVinNumberChecked = IsVinNumberChecked,
                           IsYearChecked = IsYearChecked,
                       };
        }

        /// <summary>
        /// Ignores messages and flags: for example, an instance with no masks but IsYearChecked
        /// false and a YearMessage set still returns true. Empty and null masks count the same.
        /// </summary>
        public bool IsDefaultData()
        {
            if (string.IsNullOrEmpty(NameMask)
                && string.IsNullOrEmpty(GarageNumberMask)
                && string.IsNullOrEmpty(StateNumberMask)
                && string.IsNullOrEmpty(VinNumberMask)
                && string.IsNullOrEmpty(YearMask))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null argument or an object of another type becomes null here, and the typed overload
        /// then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UnitFieldsValidationCustomData);
        }

        /// <summary>
        /// Compares all fifteen properties with the ordinal, null-tolerant static string.Equals and
        /// bool equality. Keep this list, GetHashCode and Clone in step when adding a property.
        /// </summary>
        public bool Equals(UnitFieldsValidationCustomData other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;

            if (string.Equals(NameMask, other.NameMask)
                && string.Equals(GarageNumberMask, other.GarageNumberMask)
                && string.Equals(StateNumberMask, other.StateNumberMask)
                && string.Equals(VinNumberMask, other.VinNumberMask)
                && string.Equals(YearMask, other.YearMask)
                && string.Equals(NameMessage, other.NameMessage)
                && string.Equals(GarageNumberMessage, other.GarageNumberMessage)
                && string.Equals(StateNumberMessage, other.StateNumberMessage)
                && string.Equals(VinNumberMessage, other.VinNumberMessage)
                && string.Equals(YearMessage, other.YearMessage)
                && IsNameChecked.Equals(other.IsNameChecked)
                && IsGarageNumberChecked.Equals(other.IsGarageNumberChecked)
                && IsStateNumberChecked.Equals(other.IsStateNumberChecked)
                && IsVinNumberChecked.Equals(other.IsVinNumberChecked)
                && IsYearChecked.Equals(other.IsYearChecked))
                return true;
            return false;
        }

        /// <summary>
        /// Combines the properties in the same order as Equals, multiplying the running value by
        /// 397 and XOR-ing in the next hash. Null strings contribute 0, and unchecked lets overflow
        /// wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
        	unchecked
        	{
        		var hashCode = NameMask != null ? NameMask.GetHashCode() : 0;
        		hashCode = (hashCode*397) ^ (GarageNumberMask != null ? GarageNumberMask.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (StateNumberMask != null ? StateNumberMask.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (VinNumberMask != null ? VinNumberMask.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (YearMask != null ? YearMask.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (NameMessage != null ? NameMessage.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (GarageNumberMessage != null ? GarageNumberMessage.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (StateNumberMessage != null ? StateNumberMessage.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (VinNumberMessage != null ? VinNumberMessage.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ (YearMessage != null ? YearMessage.GetHashCode() : 0);
        		hashCode = (hashCode*397) ^ IsNameChecked.GetHashCode();
        		hashCode = (hashCode*397) ^ IsGarageNumberChecked.GetHashCode();
        		hashCode = (hashCode*397) ^ IsStateNumberChecked.GetHashCode();
        		hashCode = (hashCode*397) ^ IsVinNumberChecked.GetHashCode();
        		hashCode = (hashCode*397) ^ IsYearChecked.GetHashCode();
        		return hashCode;
        	}
        }
    }
}
