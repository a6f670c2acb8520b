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
    }
}
