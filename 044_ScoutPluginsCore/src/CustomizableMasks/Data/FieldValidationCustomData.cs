/*
 * Combines a unit validation set and a driver validation set into one custom data value, with both
 * halves fixed in the constructor. Clone replaces a missing half with that half's defaults. Equals
 * and GetHashCode compare both halves by value, and IsDefaultData holds only when both halves
 * report default.
 */
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.CustomizableMasks.Data
{
    public class FieldValidationCustomData : ICustomData
    {
        public UnitFieldsValidationCustomData UnitFieldsValidationCustomData { get; private set; }
        public DriverFieldsValidationCustomData DriverFieldValidationCustomData { get; private set; }

        public FieldValidationCustomData(UnitFieldsValidationCustomData unitFieldsValidationCustomData, DriverFieldsValidationCustomData driverFieldValidationCustomData)
        {
            UnitFieldsValidationCustomData = unitFieldsValidationCustomData;
            DriverFieldValidationCustomData = driverFieldValidationCustomData;
        }

        /// <summary>
        /// Clones each half separately. A null half becomes fresh defaults rather than staying
        /// null, so such a clone is not Equal to its source.
        /// </summary>
        public ICustomData Clone()
        {
            var unitFieldValidationData = UnitFieldsValidationCustomData == null
                                              ? UnitFieldsValidationCustomData.GetDefaultData()
                                              : UnitFieldsValidationCustomData.Clone() as UnitFieldsValidationCustomData;

            DriverFieldsValidationCustomData driverFieldValidationData = DriverFieldValidationCustomData == null
                                                                             ? DriverFieldsValidationCustomData.GetDefaultData()
                                                                             : DriverFieldValidationCustomData.Clone() as DriverFieldsValidationCustomData;

            return new FieldValidationCustomData(unitFieldValidationData, driverFieldValidationData);
        }

        public static FieldValidationCustomData GetDefaultData()
        {
            return new FieldValidationCustomData(UnitFieldsValidationCustomData.GetDefaultData(), DriverFieldsValidationCustomData.GetDefaultData());
        }


        /// <summary>
        /// Calls into both halves directly, so both must be non-null here; a null half raises
        /// NullReferenceException.
        /// </summary>
        public bool IsDefaultData()
        {
            if (UnitFieldsValidationCustomData.IsDefaultData() 
                && DriverFieldValidationCustomData.IsDefaultData())
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FieldValidationCustomData);
        }

        public bool Equals(FieldValidationCustomData other)
        {
            if (ReferenceEquals(this, other))
                return true;
            if (other == null)
                return false;

            // These two-argument calls resolve to the static object.Equals, which handles a null
            // half on either side before calling that half's own Equals.
            if (Equals(UnitFieldsValidationCustomData, other.UnitFieldsValidationCustomData) &&
                Equals(DriverFieldValidationCustomData, other.DriverFieldValidationCustomData))
                return true;

            return false;
        }

        /// <summary>
        /// Null halves hash as 0. Multiplying the unit half by 397 before the XOR makes the result
        /// depend on which half holds which value.
        /// </summary>
        public override int GetHashCode()
        {
            return ((UnitFieldsValidationCustomData != null ? UnitFieldsValidationCustomData.GetHashCode() : 0)*397) ^
                   (DriverFieldValidationCustomData != null ? DriverFieldValidationCustomData.GetHashCode() : 0);
        }
    }
}
