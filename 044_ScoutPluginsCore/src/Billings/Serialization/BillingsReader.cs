namespace Scout.Plugins.Core.Billings.Serialization
{
    using Scout.Infrastructure.Serialization;

    /// <summary>
    /// Decodes billing messages from a DeserializationStream. Each explicit ICustomReader Read
    /// hands ReadNullableClassWithVersion a version-dispatch method, which receives the stream and
    /// a version byte and picks a body reader for that version. An unrecognized version returns
    /// null without reading the body. Body readers take fields in a fixed order that must match
    /// BillingsWriter exactly, and the report is read in nested arrays from root company down to
    /// object row. BillingInfoResponse has versions 1 and 2, where version 2 adds a second company
    /// array; the other types have version 1 only.
    /// </summary>
    public class BillingsReader : ICustomReader<BillingInfoResponse>, ICustomReader<BillingAssignmentRequest>,
        ICustomReader<BillingAssignmentResponse>,  ICustomReader<BillingAssignmentInfoCollection>,
        ICustomReader<TerminalLicensesInfoCollection>
    {
        BillingInfoResponse ICustomReader<BillingInfoResponse>.Read(DeserializationStream stream)
        {
            // Explicit interface methods let one instance serve as the reader for five types; the
            // caller chooses which by the generic type it asks for, as in
            // DeserializeBase64<BillingInfoResponse>.
            return stream.ReadNullableClassWithVersion(this.ReadBillingInfoResponseWithVersion);
        }

        BillingAssignmentRequest ICustomReader<BillingAssignmentRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadBillingAssignmentRequestWithVersion);
        }

        BillingAssignmentResponse ICustomReader<BillingAssignmentResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadBillingAssignmentResponseWithVersion);
        }

        BillingAssignmentInfoCollection ICustomReader<BillingAssignmentInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadBillingAssignmentInfoCollectionWithVersion);
        }

        TerminalLicensesInfoCollection ICustomReader<TerminalLicensesInfoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(this.ReadTerminalLicensesInfoCollectionWithVersion);
        }

        /// <summary>
        /// Only version 1 is known; any other version returns null.
        /// </summary>
        private TerminalLicensesInfoCollection ReadTerminalLicensesInfoCollectionWithVersion(DeserializationStream stream,
            byte version)
        {
            if (version == 1)
            {
                // Uses ReadArray rather than ReadNullableArray, unlike the report arrays below.
                return new TerminalLicensesInfoCollection { LicenseInfos = stream.ReadArray(this.ReadTerminalLicensesInfoV1) };
            }

            return null;
        }

        private TerminalLicensesInfo ReadTerminalLicensesInfoV1(DeserializationStream stream)
        {
            // Each entry is an Int32 terminal id followed by an array of single bytes.
            var terminalId = stream.ReadInt32();
            // Each byte is cast straight to LicenseInfoType, so the enum's numeric values must
            // match those the writer emits.
            var licenseTypes = stream.ReadArray(() => (LicenseInfoType)stream.ReadByte());

            return new TerminalLicensesInfo { TerminalId = terminalId, LicenseTypes = licenseTypes };
        }

        /// <summary>
        /// Version 1 leaves SimpleLoadCompanies null and version 2 fills it; any other version
        /// gives null.
        /// </summary>
        private BillingInfoResponse ReadBillingInfoResponseWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadBillingInfoResponseV1(stream);
            }
            if (version == 2)
            {
                return ReadBillingInfoResponseV2(stream);
            }

            return null;
        }

        private BillingAssignmentRequest ReadBillingAssignmentRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadBillingAssignmentRequestV1(stream);
            }

            return null;
        }

        private BillingAssignmentResponse ReadBillingAssignmentResponseWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadBillingAssignmentResponseV1(stream);
            }

            return null;
        }

        private BillingAssignmentInfoCollection ReadBillingAssignmentInfoCollectionWithVersion(DeserializationStream stream,
            byte version)
        {
            if (version == 1)
            {
                return ReadBillingAssignmentInfoCollectionV1(stream);
            }

            return null;
        }

        private BillingAssignmentRequest ReadBillingAssignmentRequestV1(DeserializationStream stream)
        {
            // Layout: Int32 company id, then an Int32 array of terminal ids.
            var companyId = stream.ReadInt32();
            var terminalIds = stream.ReadArray(stream.ReadInt32);

            return new BillingAssignmentRequest {CompanyId = companyId, TerminalIds = terminalIds};
        }

        private BillingAssignmentResponse ReadBillingAssignmentResponseV1(DeserializationStream stream)
        {
            // Layout: a Boolean flag, then the error text.
            var isSuccessful = stream.ReadBoolean();
            var errorText = stream.ReadString();

            return new BillingAssignmentResponse {ErrorText = errorText, IsSuccessful = isSuccessful};
        }

        private BillingInfoResponse ReadBillingInfoResponseV1(DeserializationStream stream)
        {
            // Version 1 layout: nullable array of root companies, then the success flag, then the
            // error text.
            var fullLoadingCompanies = stream.ReadNullableArray(ReadBillingInfoDtoV1);
            var isSuccessful = stream.ReadBoolean();
            var errorText = stream.ReadString();

            // The success flag comes from the stream, replacing the constructor's default of true;
            // SimpleLoadCompanies stays null in this version.
            return new BillingInfoResponse
                       {FullLoadCompanies = fullLoadingCompanies, IsSuccessful = isSuccessful, ErrorText = errorText};
        }

        private RootCompanyBillingInfoDto ReadBillingInfoDtoV1(DeserializationStream stream)
        {
            // A root company holds only a nullable array of company items.
            var billingCompanyItemsDtos = stream.ReadNullableArray(ReadBillingCompanyItemDtoV1);

            return new RootCompanyBillingInfoDto {BillingCompanyItems = billingCompanyItemsDtos};
        }

        private BillingCompanyItemDto ReadBillingCompanyItemDtoV1(DeserializationStream stream)
        {
            // Three strings in order: name, tree level number, tree path; then a nullable array of
            // license data.
            var companyItemName = stream.ReadString();
            var companyTreeLevelNumber = stream.ReadString();
            var companyTreePath = stream.ReadString();
            var billingLicenseDataDtoCollection = stream.ReadNullableArray(ReadBillingLicenseDataDtoV1);

            return new BillingCompanyItemDto
                       {
                           CompanyItemName = companyItemName,
                           CompanyTreeLevelNumber = companyTreeLevelNumber,
                           CompanyTreePath = companyTreePath,
                           BillingLicensesItems = billingLicenseDataDtoCollection
                       };
        }

        private BillingLicenseDataDto ReadBillingLicenseDataDtoV1(DeserializationStream stream)
        {
            // Counts come off the stream as strings, matching the string properties of
            // BillingLicenseDataDto.
            var licenseName = stream.ReadString();
            var totalTerminalsCount = stream.ReadString();
            var activeTerminalsCount = stream.ReadString();
            var billingObjectRows = stream.ReadNullableArray(ReadBillingObjectRowDtoV1);

            return new BillingLicenseDataDto
            {
                LicenseName = licenseName,
                TotalTerminalsCount = totalTerminalsCount,
                ActiveTerminalsCount = activeTerminalsCount,
                BillingObjectRows = billingObjectRows
            };
        }

        private BillingObjectRowDto ReadBillingObjectRowDtoV1(DeserializationStream stream)
        {
            // Ten strings in this fixed order; because all are strings, two swapped reads would
            // not fail and would only put values in the wrong properties.
            var objectName = stream.ReadString();
            var stateNumber = stream.ReadString();
            var status = stream.ReadString();
            var terminalId = stream.ReadString();
            var terminalType = stream.ReadString();
            var lastConnectionTime = stream.ReadString();
            var simNumber = stream.ReadString();
            var firmwareVersion = stream.ReadString();
            var deviceType = stream.ReadString();
            var descriptions = stream.ReadString();

            return new BillingObjectRowDto
            {
                ObjectName = objectName,
                StateNumber = stateNumber,
                Status = status,
                TerminalId = terminalId,
                TerminalType = terminalType,
                LastConnectionTime = lastConnectionTime,
                SimNumber = simNumber,
                FirmwareVersion = firmwareVersion,
                DeviceType = deviceType,
                Description = descriptions
            };
        }

        private BillingInfoResponse ReadBillingInfoResponseV2(DeserializationStream stream)
        {
            // Version 2 layout: the full-load array, then the simple-load array, both read with
            // the same element reader, then the flag and the error text.
            var fullLoadingCompanies = stream.ReadNullableArray(ReadBillingInfoDtoV2);
            var simpleLoadingCompanies = stream.ReadNullableArray(ReadBillingInfoDtoV2);
            var isSuccessful = stream.ReadBoolean();
            var errorText = stream.ReadString();

            return new BillingInfoResponse
                       {
                           FullLoadCompanies = fullLoadingCompanies, 
                           SimpleLoadCompanies = simpleLoadingCompanies,
                           IsSuccessful = isSuccessful, 
                           ErrorText = errorText
                       };
        }

        private RootCompanyBillingInfoDto ReadBillingInfoDtoV2(DeserializationStream stream)
        {
            // Same layout as the version 1 element, but the V2 readers form their own chain, so a
            // change to one version's layout leaves the other version's decoding intact.
            var billingCompanyItemsDtos = stream.ReadNullableArray(ReadBillingCompanyItemDtoV2);

            return new RootCompanyBillingInfoDto { BillingCompanyItems = billingCompanyItemsDtos };
        }

        private BillingCompanyItemDto ReadBillingCompanyItemDtoV2(DeserializationStream stream)
        {
            var companyItemName = stream.ReadString();
            var companyTreeLevelNumber = stream.ReadString();
            var companyTreePath = stream.ReadString();
            var billingLicenseDataDtoCollection = stream.ReadNullableArray(ReadBillingLicenseDataDtoV2);

            return new BillingCompanyItemDto
            {
                CompanyItemName = companyItemName,
                CompanyTreeLevelNumber = companyTreeLevelNumber,
                CompanyTreePath = companyTreePath,
                BillingLicensesItems = billingLicenseDataDtoCollection
            };
        }

        private BillingLicenseDataDto ReadBillingLicenseDataDtoV2(DeserializationStream stream)
        {
            var licenseName = stream.ReadString();
            var totalTerminalsCount = stream.ReadString();
            var activeTerminalsCount = stream.ReadString();
            // Same fields and order as ReadBillingLicenseDataDtoV1, descending into the V2 row
            // reader.
            var billingObjectRows = stream.ReadNullableArray(ReadBillingObjectRowDtoV2);

            return new BillingLicenseDataDto
            {
                LicenseName = licenseName,
                TotalTerminalsCount = totalTerminalsCount,
                ActiveTerminalsCount = activeTerminalsCount,
                BillingObjectRows = billingObjectRows
            };
        }

        private BillingObjectRowDto ReadBillingObjectRowDtoV2(DeserializationStream stream)
        {
            // Same ten strings in the same order as ReadBillingObjectRowDtoV1.
            var objectName = stream.ReadString();
            var stateNumber = stream.ReadString();
            var status = stream.ReadString();
            var terminalId = stream.ReadString();
            var terminalType = stream.ReadString();
            var lastConnectionTime = stream.ReadString();
            var simNumber = stream.ReadString();
            var firmwareVersion = stream.ReadString();
            var deviceType = stream.ReadString();
            var descriptions = stream.ReadString();

            return new BillingObjectRowDto
            {
                ObjectName = objectName,
                StateNumber = stateNumber,
                Status = status,
                TerminalId = terminalId,
                TerminalType = terminalType,
                LastConnectionTime = lastConnectionTime,
                SimNumber = simNumber,
                FirmwareVersion = firmwareVersion,
                DeviceType = deviceType,
                Description = descriptions
            };
        }

        private BillingAssignmentInfoCollection ReadBillingAssignmentInfoCollectionV1(DeserializationStream stream)
        {
            // A plain array, read with ReadArray rather than ReadNullableArray.
            var assignmentInfos = stream.ReadArray(this.ReadAssignmentInfoV1);

            return new BillingAssignmentInfoCollection {AssignmentInfos = assignmentInfos};
        }

        private BillingAssignmentInfo ReadAssignmentInfoV1(DeserializationStream stream)
        {
            // Each entry is an Int32 terminal id followed by the assigned company name.
            var terminalId = stream.ReadInt32();
            var assignedCompanyName = stream.ReadString();


            return new BillingAssignmentInfo { TerminalId = terminalId, AssignedCompanyName = assignedCompanyName };
        }
    }
}
