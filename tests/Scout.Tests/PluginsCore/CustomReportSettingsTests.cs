using System.Linq;
using Scout.Plugins.Core.Reports.CustomReports;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Cloning the settings of a custom report, as a copied report template does.
    /// </summary>
    public class CustomReportSettingsTests
    {
        [Fact]
        public void CloneKeepsFuelSettings()
        {
            var clone = (FuelDefuelSettingsDto)new FuelDefuelSettingsDto { FuelEventType = "Defueling", FuelMaxConsuption = 12.5 }.Clone();

            Assert.Equal("Defueling", clone.FuelEventType);
            Assert.Equal(12.5, clone.FuelMaxConsuption);
        }

        [Fact]
        public void CloneKeepsMoveParkingDuration()
        {
            var clone = (MoveParkingSettingsDto)new MoveParkingSettingsDto { Duration = 300 }.Clone();

            Assert.Equal(300, clone.Duration);
        }

        [Fact]
        public void CloneKeepsSensor()
        {
            var clone = (SensorValueSettingsDto)new SensorValueSettingsDto { SensorType = "Analog", SensorNumber = 3 }.Clone();

            Assert.Equal("Analog", clone.SensorType);
            Assert.Equal(3, clone.SensorNumber);
        }

        [Fact]
        public void FiltersKeepMoveParkingDurationAndSensorTypeOnARoundTrip()
        {
            var converter = new CustomReportTemplateSettingsConverter();
            var filters = converter.Convert(new ICustomReportSettings[] { new MoveParkingSettingsDto { Duration = 300 }, new SensorValueSettingsDto { SensorType = "Analog" } }).ToList();

            var settings = converter.Convert(filters);

            Assert.Equal(300, ((MoveParkingSettingsDto)settings[0]).Duration);
            Assert.Equal("Analog", ((SensorValueSettingsDto)settings[1]).SensorType);
        }
    }
}
