/*
 * Serializes billing reports, terminal-to-company assignment requests and replies, assignment
 * lists and per-terminal license lists onto a SerializationStream. Each public Write passes the
 * object, its type's version constant and a private body writer to WriteNullableClassWithVersion.
 * The billing report body is a four-level tree: each company group holds company items, each item
 * holds license entries, and each license holds one row per terminal object. Nested
 * WriteNullableArray calls write this tree depth-first. No state is kept between calls.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Billings.Serialization
{
    public class BillingsWriter :
        ICustomWriter<BillingInfoResponse>,
        ICustomWriter<BillingAssignmentRequest>,
        ICustomWriter<BillingAssignmentResponse>,
        ICustomWriter<BillingAssignmentInfoCollection>,
        ICustomWriter<TerminalLicensesInfoCollection>
    {
        /// <summary>
        /// These version numbers go out with each type's body. The write order below is the byte
        /// layout, so changing which fields are written, or their order, changes the format these
        /// numbers accompany.
        /// </summary>
        private const int BillingInfoResponseVersion = 2;
        private const int BillingAssignmentRequestVersion = 1;
        private const int BillingAssignmentResponseVersion = 1;
        private const int BillingAssignmentInfoCollectionVersion = 1;
        private const int TerminalLicensesInfoCollectionVersion = 1;

        public void Write(SerializationStream stream, BillingInfoResponse data)
        {
            stream.WriteNullableClassWithVersion(data, BillingInfoResponseVersion, WriteBillingInfoResponse);
        }

        public void Write(SerializationStream stream, BillingAssignmentRequest data)
        {
            stream.WriteNullableClassWithVersion(data, BillingAssignmentRequestVersion, WriteBillingAssignmentRequest);
        }

        public void Write(SerializationStream stream, BillingAssignmentResponse data)
        {
            stream.WriteNullableClassWithVersion(data, BillingAssignmentResponseVersion, WriteBillingAssignmentResponse);
        }

        public void Write(SerializationStream stream, BillingAssignmentInfoCollection data)
        {
            stream.WriteNullableClassWithVersion(data, BillingAssignmentInfoCollectionVersion, WriteBillingAssignmentInfoCollection);
        }

        public void Write(SerializationStream stream, TerminalLicensesInfoCollection data)
        {
            stream.WriteNullableClassWithVersion(data, TerminalLicensesInfoCollectionVersion, WriteTerminalLicensesInfoCollection);
        }

        private void WriteBillingAssignmentRequest(SerializationStream stream, BillingAssignmentRequest dto)
        {
            stream.Write(dto.CompanyId);
            // TerminalIds goes through WriteArray with no null-to-empty substitution, unlike the
            // arrays in the billing tree.
            stream.WriteArray(dto.TerminalIds, stream.Write);
        }

        private void WriteBillingAssignmentResponse(SerializationStream stream, BillingAssignmentResponse dto)
        {
            stream.Write(dto.IsSuccessful);
            stream.Write(dto.ErrorText);
        }

        private void WriteBillingInfoResponse(SerializationStream stream, BillingInfoResponse dto)
        {            
            // A null company list is replaced by an empty array, so the null form of
            // WriteNullableArray is never produced here, and the same substitution is made at
            // every level of the tree. Full-load companies are always written before simple-load
            // ones.
            stream.WriteNullableArray(dto.FullLoadCompanies ?? new RootCompanyBillingInfoDto[0], WriteBillingInfoDto);
            stream.WriteNullableArray(dto.SimpleLoadCompanies ?? new RootCompanyBillingInfoDto[0], WriteBillingInfoDto);
            stream.Write(dto.IsSuccessful);
            stream.Write(dto.ErrorText);
        }

        /// <summary>
        /// A company group is written as its item array alone and has no other fields on the wire.
        /// </summary>
        private void WriteBillingInfoDto(SerializationStream stream, RootCompanyBillingInfoDto dto)
        {
            stream.WriteNullableArray(dto.BillingCompanyItems ?? new BillingCompanyItemDto[0], WriteBillingCompanyItemDto);
        }

        private void WriteBillingCompanyItemDto(SerializationStream stream, BillingCompanyItemDto dto)
        {
            stream.Write(dto.CompanyItemName);
            stream.Write(dto.CompanyTreeLevelNumber);
            stream.Write(dto.CompanyTreePath);
            stream.WriteNullableArray(dto.BillingLicensesItems ?? new BillingLicenseDataDto[0], WriteBillingLicenseDataDto);
        }

        private void WriteBillingLicenseDataDto(SerializationStream stream, BillingLicenseDataDto dto)
        {
            // The license header (name, total count, active count) comes before its row array.
            stream.Write(dto.LicenseName);
            stream.Write(dto.TotalTerminalsCount);
            stream.Write(dto.ActiveTerminalsCount);
            stream.WriteNullableArray(dto.BillingObjectRows ?? new BillingObjectRowDto[0], WriteBillingObjectRowDto);            
        }

        private void WriteBillingObjectRowDto(SerializationStream stream, BillingObjectRowDto dto)
        {
            // Each row is ten values in this fixed order. Because the order is the layout, a
            // reader must take them in the same sequence.
            stream.Write(dto.ObjectName);
            stream.Write(dto.StateNumber);
            stream.Write(dto.Status);
            stream.Write(dto.TerminalId);
            stream.Write(dto.TerminalType);
            stream.Write(dto.LastConnectionTime);
            stream.Write(dto.SimNumber);
            stream.Write(dto.FirmwareVersion);
            stream.Write(dto.DeviceType);
            stream.Write(dto.Description);
        }


        private void WriteBillingAssignmentInfoCollection(SerializationStream stream, BillingAssignmentInfoCollection dto)
        {
            // The collection contributes only its array, and each element is a terminal id
            // followed by the assigned company name.
            stream.WriteArray(dto.AssignmentInfos, WriteBillingAssignmentInfo);
        }

        private void WriteBillingAssignmentInfo(SerializationStream stream, BillingAssignmentInfo dto)
        {
            stream.Write(dto.TerminalId);
            stream.Write(dto.AssignedCompanyName);
        }

        private void WriteTerminalLicensesInfoCollection(SerializationStream stream, TerminalLicensesInfoCollection dto)
        {
            stream.WriteArray(dto.LicenseInfos, WriteTerminalLicensesInfo);
        }

        private void WriteTerminalLicensesInfo(SerializationStream stream, TerminalLicensesInfo dto)
        {
            stream.Write(dto.TerminalId);
            // Each license type is cast to byte and written as a single byte. If the enum's
            // underlying type is wider, the default unchecked conversion keeps only the low 8
            // bits.
            stream.WriteArray(dto.LicenseTypes, (LicenseInfoType type) => stream.Write((byte)type));
        }
    }
}
