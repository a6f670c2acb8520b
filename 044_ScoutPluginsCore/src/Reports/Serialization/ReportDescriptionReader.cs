/*
 * Rebuilds report descriptors, registration requests and localized descriptions from a
 * DeserializationStream, reading fields in the same order that ReportDescriptionWriter writes
 * them. Each interface entry point wraps a private Read method in ReadNullableClass, and the
 * private methods call one another for nested parts. A register request reads a guid and then a
 * descriptor, a DTO collection reads an array of DTOs, and both descriptor kinds read
 * ReportDescription values. Target lists and settings templates are handed to the two reader
 * instances held in fields.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets;
using Scout.Plugins.Core.Reports.Targets.Serialization;

#endregion

namespace Scout.Plugins.Core.Reports.Serialization
{
    /// <summary>
    ///     Description reader
    /// </summary>
    internal class ReportDescriptionReader : ICustomReader<ReportDescriptorInfo>,
                                             ICustomReader<ReportDescriptorDto>,
                                             ICustomReader<ReportDescriptorDtoCollection>,
                                             ICustomReader<ReportDescriptorRegisterRequest>,
                                             ICustomReader<ReportDescriptorRegisterInfoRequest>,
                                             ICustomReader<ReportDescription>

    {
        #region Fields

        /// <summary>
        /// Upper bound on the per-language description count that ReadReportDescriptorInfo accepts;
        /// a larger count is never used to size or fill the dictionary.
        /// </summary>
        private const int MaxDescriptionCount = 1000;

        /// <summary>
        /// Target-list reader. ReadReportDescriptorInfo wraps it in ReadNullableClass, while
        /// ReadReportDescriptorDto calls it directly, mirroring how the writer treats targets in
        /// each layout.
        /// </summary>
        private readonly ICustomReader<ReportTargetInfoCollection> _targetsReader =
            new ReportTargetsReader(false);

        private readonly ReportSettingsTemplateReader _templateReader =
            new ReportSettingsTemplateReader(false);

        #endregion

        #region ICustomReader<ReportDescriptorInfo> implementation

        /// <summary>
        /// Explicit implementation: all six ICustomReader interfaces declare
        /// Read(DeserializationStream) and differ only in return type, so only one of them, the
        /// ReportDescription one, can be the public Read.
        /// </summary>
        ReportDescriptorInfo ICustomReader<ReportDescriptorInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescriptorInfo);
        }

        #endregion

        #region ICustomReader<ReportDescriptorDto> implementation

        ReportDescriptorDto ICustomReader<ReportDescriptorDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescriptorDto);
        }
        #endregion

        #region ICustomReader<ReportDescriptorDtoCollection> implementation

        ReportDescriptorDtoCollection ICustomReader<ReportDescriptorDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescriptorDtoCollection);
        }

        #endregion

        #region ICustomReader<ReportDescriptorRegisterRequest> implementation

        ReportDescriptorRegisterRequest ICustomReader<ReportDescriptorRegisterRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescriptorRegisterRequest);
        }

        #endregion

        #region ICustomReader<ReportDescriptorRegisterInfoRequest> implementation

        ReportDescriptorRegisterInfoRequest ICustomReader<ReportDescriptorRegisterInfoRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescriptorRegisterInfoRequest);
        }

        #endregion

        #region Reading members

        /// <summary>
        /// Field order must match WriteReportDescriptorInfo: nullable targets, nullable template,
        /// the quick-build and scheduling flags, the nullable data source list, then a
        /// length-prefixed list of language and description pairs.
        /// </summary>
        private ReportDescriptorInfo ReadReportDescriptorInfo(DeserializationStream stream)
        {
            var targets = stream.ReadNullableClass(_targetsReader.Read);
            var template = stream.ReadNullableClass(_templateReader.Read);
            var isAvailalbleForQuickBuild = stream.ReadBoolean();
            var isAvailalbleForScheduling = stream.ReadBoolean();
            var availableMetadata = stream.ReadNullableClass(ReadDataSourceCollection);

            Dictionary<string, ReportDescription> descriptions;
            // A null length, or one above MaxDescriptionCount, gives an empty dictionary and no
            // pairs are read.
            var count = stream.ReadLength();
            if (count.HasValue && count <= MaxDescriptionCount)
            {
                descriptions = new Dictionary<string, ReportDescription>(count.Value);

                for (var i = 0; i < count; i++)
                {
                    var language = stream.ReadString();
                    var description = stream.ReadNullableClass(ReadReportDescription);
                    // Pairs with a null or empty language, or a null description, are dropped, and
                    // a repeated language overwrites the earlier entry. For example, a count of 3
                    // with languages "en", "" and "en" leaves a single "en" entry holding the
                    // third description.
                    if (!string.IsNullOrEmpty(language) && description != null)
                        descriptions[language] = description;
                }
            }
            else
                descriptions = new Dictionary<string, ReportDescription>();

            // The dictionary is wrapped read-only before it is passed to the descriptor.
            return new ReportDescriptorInfo(new ReadOnlyDictionary<string, ReportDescription>(descriptions),
                                            isAvailalbleForQuickBuild,
                                            isAvailalbleForScheduling,
                                            targets,
                                            template,
                                            availableMetadata);
        }

        private ReportDescriptorDto ReadReportDescriptorDto(DeserializationStream stream)
        {
            // The leading guid is read only to move past it; WriteReportDescriptorDto writes
            // Guid.Empty in this slot.
            stream.ReadGuid();
            // Targets and template are read straight through the field readers, with no extra
            // nullable marker, because the writer calls its target and template writers directly
            // in this layout.
            var targets = _targetsReader.Read(stream);
            var template = _templateReader.Read(stream);
            // This first flag fills IsAvailalbleForQuickBuild.
            var isManipulatable = stream.ReadBoolean();
            var isAvailalbleForScheduling = stream.ReadBoolean();
            var description = stream.ReadNullableClass(ReadReportDescription);
            // The data source list is the last field and is read only while the stream still has
            // data; otherwise AvailablDataSourceTypes is left null.
            var sources = stream.CanRead()
                ? stream.ReadNullableClass(ReadDataSourceCollection)
                : null;

            return new ReportDescriptorDto
            {
                ReportTargetInfo = targets,
                ReportDefaultTemplate = template,
                IsAvailalbleForQuickBuild = isManipulatable,
                IsAvailalbleForScheduling = isAvailalbleForScheduling,
                ReportDescription = description,
                AvailablDataSourceTypes = sources
            };
        }

        private IReadOnlyList<ReportDataSourceType> ReadDataSourceCollection(DeserializationStream stream)
        {
            return stream.ReadCollection(ReadDataSourceType);
        }

        private ReportDataSourceType ReadDataSourceType(DeserializationStream stream)
        {
            // Each data source type is a single byte cast to the enum, the inverse of
            // WriteDataSource.
            return (ReportDataSourceType)stream.ReadByte();
        }

        private ReportDescriptorDtoCollection ReadReportDescriptorDtoCollection(DeserializationStream stream)
        {
            // Descriptors is read as a nullable array, with each element in the
            // ReadReportDescriptorDto layout.
            var descriptors = stream.ReadNullableArray(ReadReportDescriptorDto);

            return new ReportDescriptorDtoCollection
            {
                Descriptors = descriptors
            };
        }

        /// <summary>
        /// Reads the type guid, then the title and description strings, in the order
        /// WriteReportDescription writes them. It is static because it uses no reader state.
        /// </summary>
        private static ReportDescription ReadReportDescription(DeserializationStream stream)
        {
            var reportTypeId = stream.ReadGuid();
            var title = stream.ReadString();
            var description = stream.ReadString();

            return new ReportDescription(reportTypeId, title, description);
        }

        private ReportDescriptorRegisterRequest ReadReportDescriptorRegisterRequest(DeserializationStream stream)
        {
            // The type id comes before the descriptor and must stay in step with
            // WriteReportDescriptorRegisterRequest.
            var reportTypeId = stream.ReadGuid();
            var descriptor = stream.ReadNullableClass(ReadReportDescriptorDto);

            return new ReportDescriptorRegisterRequest
            {
                ReportTypeId = reportTypeId,
                Descriptor = descriptor
            };
        }

        private ReportDescriptorRegisterInfoRequest ReadReportDescriptorRegisterInfoRequest(DeserializationStream stream)
        {
            // Same pattern as the register request, but the descriptor uses the
            // ReportDescriptorInfo layout.
            var reportTypeId = stream.ReadGuid();
            var descriptor = stream.ReadNullableClass(ReadReportDescriptorInfo);

            return new ReportDescriptorRegisterInfoRequest(reportTypeId, descriptor);
        }

        #endregion

        #region ICustomReader<ReportDescription> implementation

        /// <summary>
        /// The only public Read. It wraps ReadReportDescription in ReadNullableClass and pairs with
        /// the writer's Write(ReportDescription) overload.
        /// </summary>
        public ReportDescription Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadReportDescription);
        }
        #endregion
    }
}
