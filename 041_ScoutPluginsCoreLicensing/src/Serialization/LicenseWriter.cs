/*
 * Converts licensing DTOs, operation results and assignment requests into a SerializationStream,
 * with one Write per message type, each wrapping its body in WriteNullableClass. The order of the
 * Write calls inside each body is the layout of the output, so moving, adding or removing a call
 * changes the bytes produced for that type. The three preview shapes share private helpers, so a
 * single preview and each element of a preview collection get the same field layout. License and
 * binding configurations are not laid out here. They are handed to writers looked up by license
 * type Guid and by the _protocol value, which is also written into the stream.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Licensing.Serialization
{
    public class LicenseWriter : ICustomWriter<LicenseDto>,
        ICustomWriter<BasicLicensePreviewDto>,
        ICustomWriter<BasicLicensePreviewCollectionDto>,
        ICustomWriter<LicensingOperationResponse>,
        ICustomWriter<ConfigurationUpdatingRequest>,
        ICustomWriter<ExtensionLicensePreviewDto>,
        ICustomWriter<ExtensionLicensePreviewCollectionDto>,
        ICustomWriter<TerminalsLicensePreviewDto>,
        ICustomWriter<TerminalsLicensePreviewCollectionDto>,
        ICustomWriter<GuidObjectScopesAssignment>,
        ICustomWriter<LicenseTerminalsAssignment>,
        ICustomWriter<LicensedUnitsRequest>,
        ICustomWriter<LicensedUnitsResponse>
    {
        /// <summary>
        /// Fixed at 3 and used in two ways: it is written into LicenseDto and
        /// ConfigurationUpdatingRequest output, and it selects which configuration writer GetWriter
        /// returns. The number written and the writer chosen therefore always agree.
        /// </summary>
        private readonly int _protocol = 3;

        /// <summary>
        /// A null AssignedScopeIds or UnassignedScopeIds is written as a zero-length array, so the
        /// output cannot tell a null list from an empty one. The assigned list always precedes the
        /// unassigned list, followed by ObjectId.
        /// </summary>
        public void Write(SerializationStream stream, GuidObjectScopesAssignment data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    o.WriteArray(aq.AssignedScopeIds ?? new int[0], o.Write);
                    o.WriteArray(aq.UnassignedScopeIds ?? new int[0], o.Write);
                    o.Write(aq.ObjectId);
                });
        }

        void ICustomWriter<LicensedUnitsRequest>.Write(SerializationStream stream, LicensedUnitsRequest data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    o.WriteArray(aq.ExtensionIds, o.Write);
                    o.WriteArray(aq.UnitIds, o.Write);
                });
        }

        void ICustomWriter<LicensedUnitsResponse>.Write(SerializationStream stream, LicensedUnitsResponse data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    // Unlike the other lists in this class, LicensedUnitIds goes through
                    // WriteCollection rather than WriteArray.
                    o.WriteCollection(aq.LicensedUnitIds, o.Write);
                });
        }

        /// <summary>
        /// Same shape as the scope assignment: null device ID lists become empty arrays, then
        /// BindingId is written last.
        /// </summary>
        public void Write(SerializationStream stream, LicenseTerminalsAssignment data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    o.WriteArray(aq.AssignedIds ?? new DeviceId[0], o.Write);
                    o.WriteArray(aq.UnassignedIds ?? new DeviceId[0], o.Write);
                    o.Write(aq.BindingId);
                });
        }

        /// <summary>
        /// The layout begins with the same eight header fields that the preview helpers write, then
        /// two configuration sections. Each section is a nullable configuration block followed by
        /// its signature and signature timestamp.
        /// </summary>
        void ICustomWriter<LicenseDto>.Write(SerializationStream stream, LicenseDto data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    o.Write(aq.LicenseId);
                    o.Write(aq.BindingId);
                    o.Write(aq.CompanyId);
                    o.Write(aq.LicenseType);
                    o.Write(aq.ActivationDate);
                    o.Write(aq.ExpirationDate);
                    o.Write(aq.LicenseStatus);
                    o.Write(aq.BindingStatus);

                    // The protocol value is written twice in a row, ahead of both configuration
                    // blocks. Both blocks are then written by writers selected with that same
                    // value.
                    o.Write(_protocol);
                    o.Write(_protocol);
                    // The writer is chosen by aq.LicenseType, which was already written earlier in
                    // this record. If no serializer is registered for that type and protocol, the
                    // whole write fails with a SerializationException.
                    o.WriteNullableClass(aq.Configuration, configuration =>
                        WriteConfiguration(o, aq.LicenseType, configuration, _protocol));
                    // These two fields sit outside the nullable block, so they are written even
                    // when Configuration is null.
                    o.Write(aq.ConfigurationSignature);
                    o.Write(aq.ConfigurationSignatureTimestamp);
                    o.WriteNullableClass(aq.BindingConfiguration, configuration =>
                        WriteBindingConfiguration(o, aq.LicenseType, _protocol, configuration));
                    o.Write(aq.BindingConfigurationSignature);
                    o.Write(aq.BindingConfigurationSignatureTimestamp);
                });
        }

        void ICustomWriter<BasicLicensePreviewDto>.Write(SerializationStream stream, BasicLicensePreviewDto data)
        {
            stream.WriteNullableClass(data, WriteBasicPreview);
        }

        /// <summary>
        /// Shared by the single basic-preview writer, the basic collection and the terminals
        /// collection. After the common header it adds BindingVersion, the terminal limit and
        /// count, and IsUniversal.
        /// </summary>
        private void WriteBasicPreview(SerializationStream o, BasicLicensePreviewDto aq)
        {
            o.Write(aq.LicenseId);
            o.Write(aq.BindingId);
            o.Write(aq.CompanyId);
            o.Write(aq.LicenseType);
            o.Write(aq.ActivationDate);
            o.Write(aq.ExpirationDate);
            o.Write(aq.LicenseStatus);
            o.Write(aq.BindingStatus);

            o.Write(aq.BindingVersion);
            o.Write(aq.TerminalMaxCount);
            o.Write(aq.TerminalCount);
            o.Write(aq.IsUniversal);
        }

        void ICustomWriter<ExtensionLicensePreviewDto>.Write(SerializationStream stream, ExtensionLicensePreviewDto data)
        {
            stream.WriteNullableClass(data, WriteExtensionPreview);
        }

        /// <summary>
        /// After the common header this preview adds Version, unit and employee limits with their
        /// counts, and the extension names. A null Extensions is written as an empty array.
        /// </summary>
        private void WriteExtensionPreview(SerializationStream o, ExtensionLicensePreviewDto aq)
        {
            o.Write(aq.LicenseId);
            o.Write(aq.BindingId);
            o.Write(aq.CompanyId);
            o.Write(aq.LicenseType);
            o.Write(aq.ActivationDate);
            o.Write(aq.ExpirationDate);
            o.Write(aq.LicenseStatus);
            o.Write(aq.BindingStatus);

            o.Write(aq.Version);
            o.Write(aq.UnitMaxCount);
            o.Write(aq.UnitCount);
            o.Write(aq.EmployeeMaxCount);
            o.Write(aq.EmployeeCount);
            o.WriteArray(aq.Extensions ?? new string[0], o.Write);
        }

        void ICustomWriter<TerminalsLicensePreviewDto>.Write(SerializationStream stream, TerminalsLicensePreviewDto data)
        {
            stream.WriteNullableClass(data, WriteTerminalsPreview);
        }

        /// <summary>
        /// Same as the extension preview but without the employee fields. A null Extensions again
        /// becomes an empty array.
        /// </summary>
        private void WriteTerminalsPreview(SerializationStream o, TerminalsLicensePreviewDto aq)
        {
            o.Write(aq.LicenseId);
            o.Write(aq.BindingId);
            o.Write(aq.CompanyId);
            o.Write(aq.LicenseType);
            o.Write(aq.ActivationDate);
            o.Write(aq.ExpirationDate);
            o.Write(aq.LicenseStatus);
            o.Write(aq.BindingStatus);

            o.Write(aq.Version);
            o.Write(aq.TerminalMaxCount);
            o.Write(aq.TerminalCount);
            o.WriteArray(aq.Extensions ?? new string[0], o.Write);
        }

        void ICustomWriter<BasicLicensePreviewCollectionDto>.Write(SerializationStream stream, BasicLicensePreviewCollectionDto data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    // Each element is written by the same helper as a standalone basic preview, so
                    // both use one field layout.
                    o.WriteNullableArray(aq.Previews, licensePreviewDto =>
                        WriteBasicPreview(o, licensePreviewDto));
                });
        }

        void ICustomWriter<ExtensionLicensePreviewCollectionDto>.Write(SerializationStream stream, ExtensionLicensePreviewCollectionDto data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    o.WriteNullableArray(aq.Previews, licensePreviewDto =>
                        WriteExtensionPreview(o, licensePreviewDto));
                });
        }

        void ICustomWriter<TerminalsLicensePreviewCollectionDto>.Write(SerializationStream stream, TerminalsLicensePreviewCollectionDto data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    // Two lists in a fixed order: basic previews first, then terminals previews.
                    // Each uses its matching helper.
                    o.WriteNullableArray(aq.BasicLicensePreviews, licensePreviewDto =>
                        WriteBasicPreview(o, licensePreviewDto));
                    o.WriteNullableArray(aq.LicensePreviews, licensePreviewDto =>
                        WriteTerminalsPreview(o, licensePreviewDto));
                });
        }

        void ICustomWriter<LicensingOperationResponse>.Write(SerializationStream stream, LicensingOperationResponse data)
        {
            stream.WriteNullableClass(data,
                (o, aq) =>
                {
                    // Success is written before ErrorMessage.
                    o.Write(aq.Success);
                    o.Write(aq.ErrorMessage);
                });
        }

        /// <summary>
        /// The configuration serializer is found by license type through the
        /// LicensingSerializationController singleton, and GetWriter(protocol) then picks the
        /// writer. Because of the ?. operator, a missing serializer and a missing writer for this
        /// protocol both end up as null and throw the same exception. When a writer exists, the
        /// value is passed through CustomSerializer.Instance rather than calling writer.Write
        /// directly.
        /// </summary>
        private void WriteConfiguration(SerializationStream o, Guid licenseType, ILicenseConfiguration aq, int protocol)
        {
            var serializer = LicensingSerializationController.Instance.GetConfigurationSerializer(licenseType);
            ICustomWriter<ILicenseConfiguration> writer = serializer?.GetWriter(protocol);
            if (writer == null)
            {
                throw new SerializationException(ITexts.cannotFindSerializer);
            }
            CustomSerializer.Instance.Serialize(writer, o, aq);
        }

        /// <summary>
        /// Mirrors WriteConfiguration but looks up the binding-configuration serializer. Note that
        /// protocol comes before the configuration argument here, the reverse of
        /// WriteConfiguration.
        /// </summary>
        private void WriteBindingConfiguration(SerializationStream o, Guid licenseType, int protocol,
            ILicenseBindingConfiguration aq)
        {
            var serializer = LicensingSerializationController.Instance.GetBindingConfigurationSerializer(licenseType);
            ICustomWriter<ILicenseBindingConfiguration> writer = serializer?.GetWriter(protocol);
            if (writer == null)
            {
                throw new SerializationException(ITexts.cannotFindSerializer);
            }
            CustomSerializer.Instance.Serialize(writer, o, aq);
        }

        /// <summary>
        /// Writes BindingId and LicenseType, then the protocol once, then the new configuration
        /// through the binding-configuration writer keyed by request.LicenseType. Unlike
        /// LicenseDto, this request carries no signature or timestamp fields.
        /// </summary>
        void ICustomWriter<ConfigurationUpdatingRequest>.Write(SerializationStream stream, ConfigurationUpdatingRequest data)
        {
            stream.WriteNullableClass(data,
                (o, request) =>
                {
                    o.Write(request.BindingId);
                    o.Write(request.LicenseType);
                    o.Write(_protocol);
                    o.WriteNullableClass(request.NewConfiguration,
                        configuration =>
                            WriteBindingConfiguration(o, request.LicenseType, _protocol, configuration));
                });
        }
    }
}
