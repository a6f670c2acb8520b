using System;
using Scout.Infrastructure.Devices;
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.Devices;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Device type descriptors that ScoutDevices.Register puts into DeviceTypeDescriptionController.
    /// </summary>
    public class ScoutDevicesTests
    {
        [Fact]
        public void Register_GivesNavigatorLightItsDescriptor()
        {
            ScoutDevices.Register();

            var descriptor = DeviceTypeDescriptionController.Instance.GetDescriptor(ScoutDevices.ScoutNavigatorLight);

            Assert.NotNull(descriptor);
            Assert.Equal("Scout Navigator Light", descriptor.Name);
        }

        [Fact]
        public void BuilderGivesNoNavigationWhenOnlySensorsWereSet()
        {
            var builder = new DeviceMessageBuilder(new DeviceId("42", ScoutDevices.ScoutNavigatorLight), new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            builder.SetSensorValue(true, DeviceSensorDataType.DiscreteState, 1);

            var message = builder.ToDataMessage();

            Assert.Null(message.Navigation);
            Assert.Single(message.Sensors);
        }
    }
}
