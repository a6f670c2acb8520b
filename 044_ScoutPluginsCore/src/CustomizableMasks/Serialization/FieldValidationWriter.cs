/*
 * Writes validation custom data to a SerializationStream in the layout FieldValidationReader reads
 * back. The ICustomData overload first writes a type byte naming the concrete class and then the
 * record through WriteNullableClass, while the typed overloads write the record without a type
 * byte. Each record body begins with its version constant, and a combined record nests the unit
 * and driver bodies directly, each carrying its own version.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.CustomizableMasks.Data;

namespace Scout.Plugins.Core.CustomizableMasks.Serialization
{
    public class FieldValidationWriter : ICustomWriter<ICustomData>,
                                         ICustomWriter<FieldValidationCustomData>,
                                         ICustomWriter<UnitFieldsValidationCustomData>,
                                         ICustomWriter<DriverFieldsValidationCustomData>
    {
        /// <summary>
        /// Written at the head of each body. The reader accepts only 1, so changing a value needs a
        /// matching branch there.
        /// </summary>
        private const int FieldValidationVersion = 1;
        private const int UnitValidationVersion = 1;
        private const int DriverValidationVersion = 1;

        /// <summary>
        /// The type byte lets the reader pick the right body reader. An object of any other type,
        /// or null, fails every check and writes nothing at all, not even a type byte.
        /// </summary>
        public void Write(SerializationStream stream, ICustomData data)
        {
            if (data is FieldValidationCustomData)
            {
                stream.Write((byte) FieldValidationCustomDataClassesEnum.FieldValidation);
                stream.WriteNullableClass(data as FieldValidationCustomData, WriteFieldValidationCustomData);
                return;
            }

            if (data is UnitFieldsValidationCustomData)
            {
                stream.Write((byte)FieldValidationCustomDataClassesEnum.UnitFieldValidation);
                stream.WriteNullableClass(data as UnitFieldsValidationCustomData, WriteUnitFieldsValidationCustomData);
                return;
            }

            if (data is DriverFieldsValidationCustomData)
            {
                stream.Write((byte)FieldValidationCustomDataClassesEnum.DriverFieldValidation);
                stream.WriteNullableClass(data as DriverFieldsValidationCustomData, WriteDriverFieldValidationCustomData);
            }
        }

        public void Write(SerializationStream stream, FieldValidationCustomData data)
        {
            stream.WriteNullableClass(data, WriteFieldValidationCustomData);
        }

        public void Write(SerializationStream stream, UnitFieldsValidationCustomData data)
        {
            stream.WriteNullableClass(data,WriteUnitFieldsValidationCustomData);
        }

        public void Write(SerializationStream stream, DriverFieldsValidationCustomData data)
        {
            stream.WriteNullableClass(data,WriteDriverFieldValidationCustomData);
        }

        /// <summary>
        /// Writes both halves directly, with no nullable wrapper, so both must be non-null; a null
        /// half throws on its first property access.
        /// </summary>
        private void WriteFieldValidationCustomData(SerializationStream stream, FieldValidationCustomData data)
        {
            stream.Write(FieldValidationVersion);
            WriteUnitFieldsValidationCustomData(stream,data.UnitFieldsValidationCustomData);
            WriteDriverFieldValidationCustomData(stream,data.DriverFieldValidationCustomData);
        }

        /// <summary>
        /// This sequence defines the unit section's layout: version, five masks, five messages,
        /// five flags, read back in the same order by ReadUnitFieldsValidationCustomDataV1.
        /// </summary>
        private void WriteUnitFieldsValidationCustomData(SerializationStream stream, UnitFieldsValidationCustomData data)
        {
            stream.Write(UnitValidationVersion);
            stream.Write(data.NameMask);
            stream.Write(data.GarageNumberMask);
            stream.Write(data.StateNumberMask);
            stream.Write(data.VinNumberMask);
            stream.Write(data.YearMask);
            stream.Write(data.NameMessage);
            stream.Write(data.GarageNumberMessage);
            stream.Write(data.StateNumberMessage);
            stream.Write(data.VinNumberMessage);
            stream.Write(data.YearMessage);
            stream.Write(data.IsNameChecked);
            stream.Write(data.IsGarageNumberChecked);
            stream.Write(data.IsStateNumberChecked);
            stream.Write(data.IsVinNumberChecked);
            stream.Write(data.IsYearChecked);
        }

        /// <summary>
        /// Driver section layout: version, five masks, five messages, five flags, matching
        /// ReadDriverFieldValidationCustomDataV1 step for step.
        /// </summary>
        private void WriteDriverFieldValidationCustomData(SerializationStream stream, DriverFieldsValidationCustomData data)
        {
            stream.Write(DriverValidationVersion);
            stream.Write(data.LastNameMask);
            stream.Write(data.FirstNameMask);
            stream.Write(data.PatronymicNameMask);
            stream.Write(data.PhoneNumberMask);
            stream.Write(data.EmailMask);
            stream.Write(data.LastNameMessage);
            stream.Write(data.FirstNameMessage);
            stream.Write(data.PatronymicNameMessage);
            stream.Write(data.PhoneNumberMessage);
            stream.Write(data.EmailMessage);
            stream.Write(data.IsLastNameChecked);
            stream.Write(data.IsFirstNameChecked);
            stream.Write(data.IsPatronymicNameChecked);
            stream.Write(data.IsPhoneNumberChecked);
            stream.Write(data.IsEmailChecked);
        }
    }
}
