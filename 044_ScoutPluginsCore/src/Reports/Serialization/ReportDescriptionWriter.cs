/*
 * Writes report descriptors, registration requests and localized descriptions to a
 * SerializationStream in the layout that ReportDescriptionReader reads back. Each public Write
 * overload wraps a private writer in WriteNullableClass, and the private writers nest. Register
 * requests write a guid and then a descriptor, a DTO collection writes an array of DTOs, and both
 * descriptor kinds write ReportDescription values. Target lists and settings templates go to the
 * two writer instances held in fields. All overloads can be public because they differ in
 * parameter type.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Scout.Plugins.Core.Reports.Targets.Serialization;

#endregion

namespace Scout.Plugins.Core.Reports.Serialization
{
    /// <summary>
    ///     Description writer
    /// </summary>
    internal class ReportDescriptionWriter : ICustomWriter<ReportDescriptorInfo>,
                                             ICustomWriter<ReportDescriptorDto>,
                                             ICustomWriter<ReportDescriptorDtoCollection>,
                                             ICustomWriter<ReportDescriptorRegisterRequest>,
                                             ICustomWriter<ReportDescriptorRegisterInfoRequest>,
                                             ICustomWriter<ReportDescription>
    {
        /// <summary>
        /// Shared target writer. Descriptor-info output wraps it in WriteNullableClass, while DTO
        /// output calls it directly, and the reader expects exactly that difference.
        /// </summary>
        private readonly ICustomWriter<Targets.ReportTargetInfoCollection> _reportTargetsWriter =
            new ReportTargetsWriter();

        private readonly ReportSettingsTemplateWriter _reportTemplateWriter = new ReportSettingsTemplateWriter();

        #region ICustomWriter<ReportDescriptorInfo> impelentation

        public void Write(SerializationStream stream, ReportDescriptorInfo data)
        {
            stream.WriteNullableClass(data, WriteReportDescriptorInfo);
        }

        #endregion

        #region ICustomWriter<ReportDescriptorDto> implementation

        public void Write(SerializationStream stream, ReportDescriptorDto data)
        {
            stream.WriteNullableClass(data, WriteReportDescriptorDto);
        }

        #endregion

        #region ICustomWriter<ReportDescriptorDtoCollection> implementation

        public void Write(SerializationStream stream, ReportDescriptorDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteReportDescriptorDtoCollection);
        }

        #endregion

        #region ICustomWriter<ReportDescriptorRegisterRequest> implementation

        public void Write(SerializationStream stream, ReportDescriptorRegisterRequest data)
        {
            stream.WriteNullableClass(data, WriteReportDescriptorRegisterRequest);
        }

        #endregion

        #region ICustomWriter<ReportDescriptorRegisterInfoRequest> implementation

        public void Write(SerializationStream stream, ReportDescriptorRegisterInfoRequest data)
        {
            stream.WriteNullableClass(data, WriteReportDescriptorRegisterInfoRequest);
        }

        #endregion

        #region Writing members

        /// <summary>
        /// Writes Descriptors as a nullable array, with each element in the
        /// WriteReportDescriptorDto layout.
        /// </summary>
        private void WriteReportDescriptorDtoCollection(SerializationStream stream, ReportDescriptorDtoCollection data)
        {
            stream.WriteNullableArray(data.Descriptors, WriteReportDescriptorDto);
        }

        /// <summary>
        /// Layout read by ReadReportDescriptorDto: a placeholder guid, targets, template, two
        /// flags, a nullable description and a nullable data source list. Reordering any write
        /// breaks reading.
        /// </summary>
        private void WriteReportDescriptorDto(SerializationStream stream, ReportDescriptorDto data)
        {
            // Guid.Empty fills the slot that the reader reads and then discards.
            stream.Write(Guid.Empty);
            _reportTargetsWriter.Write(stream, data.ReportTargetInfo);
            _reportTemplateWriter.Write(stream, data.ReportDefaultTemplate);
            stream.Write(data.IsAvailalbleForQuickBuild);
            stream.Write(data.IsAvailalbleForScheduling);
            stream.WriteNullableClass(data.ReportDescription, WriteReportDescription);
            // The data source list is written last, so the reader can treat it as optional by
            // checking whether the stream has more data.
            stream.WriteNullableClass(data.AvailablDataSourceTypes, WriteDataSourceCollection);
        }

        /// <summary>
        /// Same order that ReadReportDescriptorInfo expects. The per-language descriptions come
        /// last, as a length followed by the pairs.
        /// </summary>
        private void WriteReportDescriptorInfo(SerializationStream stream, ReportDescriptorInfo data)
        {
            stream.WriteNullableClass(data.TargetInfo,
                _reportTargetsWriter.Write);
            stream.WriteNullableClass(data.DefaultSettingsTemplate,
                _reportTemplateWriter.Write);
            stream.Write(data.IsAvailalbleForQuickBuild);
            stream.Write(data.IsAvailalbleForScheduling);
            stream.WriteNullableClass(data.AvailableSources, WriteDataSourceCollection);

            // A null DescriptionsByCulture is written as an empty map, so the length is 0 and the
            // reader builds an empty dictionary.
            IReadOnlyDictionary<string, ReportDescription> descriptionsByCulture = data.DescriptionsByCulture ??
                                                                                   new ReadOnlyDictionary<string, ReportDescription>(
                                                                                       new Dictionary<string, ReportDescription
                                                                                           >());
            // When this count exceeds the reader's MaxDescriptionCount of 1000, the reader reads
            // no pairs and returns an empty dictionary.
            stream.WriteLength(descriptionsByCulture.Count);
            foreach (var description in descriptionsByCulture)
            {
                // Each entry is the language key followed by its nullable description; the reader
                // drops entries with an empty key or a null description.
                stream.Write(description.Key);
                stream.WriteNullableClass(description.Value, WriteReportDescription);
            }
        }

        private static void WriteDataSourceCollection(SerializationStream stream,
            IReadOnlyList<ReportDataSourceType> data)
        {
            // Each data source is written as one byte and read back by ReadDataSourceType.
            stream.WriteCollection(data, WriteDataSource);
        }

        private static void WriteDataSource(SerializationStream stream, ReportDataSourceType data)
        {
            stream.Write((byte)data);
        }

        private static void WriteReportDescription(SerializationStream stream, ReportDescription data)
        {
            // Type guid, then title, then description, the order ReadReportDescription reads.
            stream.Write(data.ReportTypeId);
            stream.Write(data.Title);
            stream.Write(data.Description);
        }

        private void WriteReportDescriptorRegisterRequest(SerializationStream stream, ReportDescriptorRegisterRequest data)
        {
            // The type id comes before the nullable descriptor, matching
            // ReadReportDescriptorRegisterRequest.
            stream.Write(data.ReportTypeId);
            stream.WriteNullableClass(data.Descriptor, WriteReportDescriptorDto);
        }

        private void WriteReportDescriptorRegisterInfoRequest(SerializationStream stream, ReportDescriptorRegisterInfoRequest data)
        {
            stream.Write(data.ReportTypeId);
            // The descriptor uses the ReportDescriptorInfo layout, which
            // ReadReportDescriptorRegisterInfoRequest reads after the guid.
            stream.WriteNullableClass(data.Descriptor, WriteReportDescriptorInfo);
        }

        #endregion

        #region ICustomWriter<ReportDescription> implementation

        public void Write(SerializationStream stream, ReportDescription data)
        {
            stream.WriteNullableClass(data, WriteReportDescription);
        }
        #endregion
    }
}
