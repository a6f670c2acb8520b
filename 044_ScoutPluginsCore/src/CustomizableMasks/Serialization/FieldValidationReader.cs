/*
 * Rebuilds validation custom data from a DeserializationStream. The ICustomData entry point reads
 * one type byte and dispatches to one of three typed readers. Each typed reader passes a body
 * reader to ReadNullableClass, and that body reader reads an Int32 version and accepts only 1. A
 * combined record is a unit section followed by a driver section, each with its own version, and
 * each section holds ten strings followed by five booleans. The writer emits this same layout.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.CustomizableMasks.Data;

namespace Scout.Plugins.Core.CustomizableMasks.Serialization
{
    public class FieldValidationReader : ICustomReader<ICustomData>,
                                         ICustomReader<FieldValidationCustomData>,
                                         ICustomReader<UnitFieldsValidationCustomData>,
                                         ICustomReader<DriverFieldsValidationCustomData>
    {
        /// <summary>
        /// The byte comes from FieldValidationWriter's ICustomData overload. Unknown yields null
        /// without reading further, the three listed kinds dispatch, and any other byte throws
        /// ArgumentException.
        /// </summary>
        ICustomData ICustomReader<ICustomData>.Read(DeserializationStream stream)
        {
            switch ((FieldValidationCustomDataClassesEnum) stream.ReadByte())
            {
                case FieldValidationCustomDataClassesEnum.Unknown:
                    return null;
                case FieldValidationCustomDataClassesEnum.FieldValidation:
                    // The cast is required because the typed Read methods are explicit interface
                    // implementations and cannot be called on this directly.
                    return ((ICustomReader<FieldValidationCustomData>)this).Read(stream);
                case FieldValidationCustomDataClassesEnum.UnitFieldValidation:
                    return ((ICustomReader<UnitFieldsValidationCustomData>)this).Read(stream);
                case FieldValidationCustomDataClassesEnum.DriverFieldValidation:
                    return ((ICustomReader<DriverFieldsValidationCustomData>)this).Read(stream);
                default:
                    throw new ArgumentException("(FieldValidationCustomDataClassesEnum)stream.ReadByte() fail");
            }
        }

        /// <summary>
        /// Pairs with the writer's typed Write overloads, which wrap the same body in
        /// WriteNullableClass.
        /// </summary>
        FieldValidationCustomData ICustomReader<FieldValidationCustomData>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadFieldValidationCustomData);
        }

        UnitFieldsValidationCustomData ICustomReader<UnitFieldsValidationCustomData>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitFieldsValidationCustomData);
        }

        DriverFieldsValidationCustomData ICustomReader<DriverFieldsValidationCustomData>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDriverFieldValidationCustomData);
        }

        /// <summary>
        /// Reads the version first. Only 1 is understood; any other value throws
        /// SerializationException before any field is read.
        /// </summary>
        private FieldValidationCustomData ReadFieldValidationCustomData(DeserializationStream stream)
        {
            var version = stream.ReadInt32();

            if (version == 1)
            {
                return ReadFieldValidationCustomDataV1(stream);
            }

            throw new SerializationException("FieldValidationReader unknown version");
        }

        /// <summary>
        /// Also serves as the inner reader for the unit half of a combined record, where no
        /// nullable wrapper is involved.
        /// </summary>
        private UnitFieldsValidationCustomData ReadUnitFieldsValidationCustomData(DeserializationStream stream)
        {
            var version = stream.ReadInt32();

            if (version == 1)
            {
                return ReadUnitFieldsValidationCustomDataV1(stream);
            }

            throw new SerializationException("UnitFieldsValidationReader unknown version");
        }

        /// <summary>
        /// Also reads the driver half of a combined record; like the unit reader, it accepts only
        /// version 1.
        /// </summary>
        private DriverFieldsValidationCustomData ReadDriverFieldValidationCustomData(DeserializationStream stream)
        {
            var version = stream.ReadInt32();

            if (version == 1)
            {
                return ReadDriverFieldValidationCustomDataV1(stream);
            }

            throw new SerializationException("DriverFieldsValidationReader unknown version");
        }

        /// <summary>
        /// The halves are read in the same unit-then-driver order the writer uses, without a
        /// nullable wrapper. Each body reader either returns a new object or throws, so neither
        /// half of the result is null.
        /// </summary>
        private FieldValidationCustomData ReadFieldValidationCustomDataV1(DeserializationStream stream)
        {
            var unitFieldsValidationCustomData = ReadUnitFieldsValidationCustomData(stream);
            var driverFieldsValidationCustomData = ReadDriverFieldValidationCustomData(stream);
            return new FieldValidationCustomData(unitFieldsValidationCustomData,driverFieldsValidationCustomData);
        }

        /// <summary>
        /// Order must match WriteUnitFieldsValidationCustomData exactly: five masks, five messages,
        /// then five flags. Swapping any two reads on either side shifts every later value into the
        /// wrong property.
        /// </summary>
        private UnitFieldsValidationCustomData ReadUnitFieldsValidationCustomDataV1(DeserializationStream stream)
        {
            var nameMask = stream.ReadString();
            var garageNumberMask = stream.ReadString();
            var stateNumberMask = stream.ReadString();
            var vinNumberMask = stream.ReadString();
            var yearMask = stream.ReadString();
            var nameMessage = stream.ReadString();
            var garageNumberMessage = stream.ReadString();
            var stateNumberMessage = stream.ReadString();
            var vinNumberMessage = stream.ReadString();
            var yearMessage = stream.ReadString();
            var isNameChecked = stream.ReadBoolean();
            var isGarageNumberChecked = stream.ReadBoolean();
            var isStateNumberChecked = stream.ReadBoolean();
            var isVinNumberChecked = stream.ReadBoolean();
            var isYearChecked = stream.ReadBoolean();

            var result = new UnitFieldsValidationCustomData()
                             {
                                 NameMask = nameMask,
                                 GarageNumberMask = garageNumberMask,
                                 StateNumberMask = stateNumberMask,
                                 VinNumberMask = vinNumberMask,
                                 YearMask = yearMask,
                                 NameMessage = nameMessage,
                                 GarageNumberMessage = garageNumberMessage,
                                 StateNumberMessage = stateNumberMessage,
                                 VinNumberMessage = vinNumberMessage,
                                 YearMessage = yearMessage,
                                 IsNameChecked = isNameChecked,
                                 IsGarageNumberChecked = isGarageNumberChecked,
                                 IsStateNumberChecked = isStateNumberChecked,
                                 IsVinNumberChecked = isVinNumberChecked,
                                 IsYearChecked = isYearChecked,
                             };
            return result;
        }

        /// <summary>
        /// Same layout as the unit section: five masks, five messages, five flags, in the order
        /// WriteDriverFieldValidationCustomData writes them.
        /// </summary>
        private DriverFieldsValidationCustomData ReadDriverFieldValidationCustomDataV1(DeserializationStream stream)
        {
            var lastNameMask = stream.ReadString();
            var firstNameMask = stream.ReadString();
            var patronymicNameMask = stream.ReadString();
            var phoneNumberMask = stream.ReadString();
            var emailMask = stream.ReadString();
            var lastNameMessage = stream.ReadString();
            var firstNameMessage = stream.ReadString();
            var patronymicNameMessage = stream.ReadString();
            var phoneNumberMessage = stream.ReadString();
            var emailMessage = stream.ReadString();
            var isLastNameChecked = stream.ReadBoolean();
            var isFirstNameChecked = stream.ReadBoolean();
            var isPatronymicNameChecked = stream.ReadBoolean();
            var isPhoneNumberChecked = stream.ReadBoolean();
            var isEmailChecked = stream.ReadBoolean();

            var result = new DriverFieldsValidationCustomData()
                             {
                                 LastNameMask = lastNameMask,
                                 FirstNameMask = firstNameMask,
                                 PatronymicNameMask = patronymicNameMask,
                                 PhoneNumberMask = phoneNumberMask,
                                 EmailMask = emailMask,
                                 LastNameMessage = lastNameMessage,
                                 FirstNameMessage = firstNameMessage,
                                 PatronymicNameMessage = patronymicNameMessage,
                                 PhoneNumberMessage = phoneNumberMessage,
                                 EmailMessage = emailMessage,
                                 IsLastNameChecked = isLastNameChecked,
                                 IsFirstNameChecked = isFirstNameChecked,
                                 IsPatronymicNameChecked = isPatronymicNameChecked,
                                 IsPhoneNumberChecked = isPhoneNumberChecked,
                                 IsEmailChecked = isEmailChecked
                             };
            return result;
        }
    }
}
