using System;
using System.Collections.Generic;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Settings.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// The stored report templates setting, through ReportSettingsTemplatesCollectionWriter and
    /// ReportSettingsTemplatesCollectionReader.
    /// </summary>
    public class ReportSettingsTemplatesCollectionSerializationTests
    {
        [Fact]
        public void Version4KeepsTheQuickBuildDefaults()
        {
            var reportTypeId = Guid.NewGuid();
            var templateId = Guid.NewGuid();
            SerializedObject stored;
            using (var stream = new SerializationStream())
            {
                // Format 4: templates, then the report ids and their nullable default template ids.
                stream.Write(4);
                stream.WriteArray(new ReportSettingsTemplate[0], (ReportSettingsTemplate t) => { });
                stream.WriteArray(new[] { reportTypeId, Guid.NewGuid() }, stream.Write);
                stream.WriteArray(new Guid?[] { templateId, null }, (Guid? id) => stream.WriteNullable(id, stream.Write));
                stored = stream.ToSerializedObject();
            }

            var read = CustomSerializer.Instance.Deserialize(new ReportSettingsTemplatesCollectionReader(), stored);

            Assert.Equal(new Dictionary<Guid, Guid> { { reportTypeId, templateId } }, read.QuickBuildDefaultTemplateIds);
        }

        [Fact]
        public void CollectionWithoutQuickBuildDefaultsIsWrittenAndReadBack()
        {
            var collection = new ReportSettingsTemplatesCollection { Templates = new ReportSettingsTemplate[0] };

            var read = CustomSerializer.Instance.Deserialize(new ReportSettingsTemplatesCollectionReader(),
                CustomSerializer.Instance.Serialize(new ReportSettingsTemplatesCollectionWriter(), collection));

            Assert.Empty(read.Templates);
            Assert.Empty(read.QuickBuildDefaultTemplateIds);
        }
    }
}
