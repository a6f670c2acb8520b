using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Platform.Domain.Units.LogicRules;
using Scout.Platform.Domain.Units.LogicRules.Data;
using Scout.Platform.Library;
using Xunit;

namespace Scout.Tests.Platform
{
    /// <summary>
    /// A unit profile's logic rules are stored as JSON text together with its format version,
    /// and read back by that version.
    /// </summary>
    public class LogicRuleProfileSerializerTests
    {
        [Fact]
        public void RulesRoundTripInTheCurrentFormat()
        {
            var sensor = new LogicRuleItem(LogicRuleItemType.Values.Sensor,
                new PropertyContainer(new Dictionary<string, string> { { "sensor_id", "7" }, { "op", ">" } }), null);
            var profile = new LogicRuleProfile(new[]
            {
                new LogicRule("Двигатель", false, new LogicRuleItem(LogicRuleItemType.Functions.And, null, new[] { sensor, null })),
                null,
                new LogicRule("Водитель", true, new LogicRuleItem(LogicRuleItemType.Values.Driver, null, null)),
            });
            var serializer = new LogicRuleProfileSerializer();

            var text = serializer.SerializeData(profile, out var version);
            var read = serializer.DeserializeData(text, version);

            Assert.Equal(2, version);
            // A missing rule or item is dropped.
            Assert.Equal(2, read.LogicRules.Count);
            var first = read.LogicRules[0];
            Assert.Equal("Двигатель", first.Name);
            Assert.False(first.IsEnabled);
            Assert.Equal(LogicRuleItemType.Functions.And, first.RootItem.Type);
            Assert.Null(first.RootItem.Options);
            var item = Assert.Single(first.RootItem.Items);
            Assert.Equal(LogicRuleItemType.Values.Sensor, item.Type);
            Assert.Equal(7, item.Options.GetInt32("sensor_id"));
            Assert.Equal(">", item.Options.GetString("op"));
            Assert.True(read.LogicRules[1].IsEnabled);
            Assert.Null(read.LogicRules[1].RootItem.Items);
        }

        [Fact]
        public void FirstFormatRulesLoadEnabledAndOtherVersionsAreRefused()
        {
            var text = "{\"v\":1,\"items\":[{\"name\":\"Стоянка\",\"data\":{\"type\":\"sensor\",\"options\":{\"sensor_id\":\"3\"}}}]}";
            var serializer = new LogicRuleProfileSerializer();

            var rule = Assert.Single(serializer.DeserializeData(text, 1).LogicRules);

            Assert.Equal("Стоянка", rule.Name);
            Assert.True(rule.IsEnabled);
            Assert.Equal(3, rule.RootItem.Options.GetInt32("sensor_id"));
            Assert.Null(serializer.DeserializeData("", 2));
            Assert.Throws<NotSupportedException>(() => serializer.DeserializeData(text, 3));
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => serializer.DeserializeData("{not json", 2));
        }
    }
}
