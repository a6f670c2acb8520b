using System;
using System.Linq;
using Scout.CoreLicenses.Infrastructure;
using Scout.CoreLicenses.Infrastructure.BasicLicense;
using Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.CoreLicenses.Infrastructure.TerminalsLicense.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;
using Xunit;

namespace Scout.Tests.Licensing
{
    /// <summary>
    /// Licence configurations and bindings go through the serializers the way 041's LicenseReader and
    /// LicenseWriter reach them: looked up in LicensingSerializationController by licence type and
    /// version, then run by CustomSerializer.
    /// </summary>
    public class CoreLicenseSerializersTests
    {
        static CoreLicenseSerializersTests()
        {
            // As ScopesModule registers them; the controller keeps the first registration.
            var basic = new BasicLicenseSerializer();
            var extensions = new ExtensionsLicenseSerializer();
            var terminals = new TerminalsLicenseSerializer();
            var controller = LicensingSerializationController.Instance;
            controller.RegisterConfigurationSerializer(CoreLicenseTypeId.BasicLicense, basic);
            controller.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.BasicLicense, basic);
            controller.RegisterConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, extensions);
            controller.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, extensions);
            controller.RegisterConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense, terminals);
            controller.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.TerminalsLicense, terminals);
        }

        private static ILicenseConfiguration RoundTrip(Guid licenseType, int version, ILicenseConfiguration configuration)
        {
            var serializer = LicensingSerializationController.Instance.GetConfigurationSerializer(licenseType);
            var data = CustomSerializer.Instance.Serialize(serializer.GetWriter(version), configuration);
            return CustomSerializer.Instance.Deserialize(serializer.GetReader(version), data.ToByteArray());
        }

        private static ILicenseBindingConfiguration RoundTrip(Guid licenseType, int version, ILicenseBindingConfiguration binding)
        {
            var serializer = LicensingSerializationController.Instance.GetBindingConfigurationSerializer(licenseType);
            var data = CustomSerializer.Instance.Serialize(serializer.GetWriter(version), binding);
            return CustomSerializer.Instance.Deserialize(serializer.GetReader(version), data.ToByteArray());
        }

        [Fact]
        public void BasicConfigurationRoundTripsUnderVersion2()
        {
            var read = (BasicLicenseConfiguration)RoundTrip(CoreLicenseTypeId.BasicLicense, 2,
                new BasicLicenseConfiguration { IsUniversal = true, TerminalsMaxCount = 250 });

            Assert.True(read.IsUniversal);
            Assert.Equal(250, read.TerminalsMaxCount);
        }

        [Fact]
        public void BasicBindingV1GoesThroughLegacyCodes()
        {
            var terminals = new[]
            {
                new DeviceId("B-1", ScoutLicensingDevices.ScoutMt500),
                new DeviceId("B-2", ScoutLicensingDevices.ScoutMt850Plus),
                new DeviceId("B-3", ScoutLicensingDevices.ScoutMt800)
            };

            var read = (BasicLicenseBindingConfiguration)RoundTrip(CoreLicenseTypeId.BasicLicense, 1,
                new BasicLicenseBindingConfiguration { Terminals = terminals });

            Assert.Equal(terminals.Take(2), read.Terminals.Take(2));
            // A type without a legacy code comes back as no type at all.
            Assert.Equal(new DeviceId("B-3", Guid.Empty), read.Terminals[2]);
        }

        [Fact]
        public void ExtensionsV2DropsEmployees()
        {
            var configuration = new ExtensionsLicenseConfiguration
            {
                Extensions = new[] { Guid.NewGuid(), Guid.NewGuid() },
                UnitsMaxCount = 40,
                EmployeesMaxCount = 7
            };
            var binding = new ExtensionsLicenseBindingConfiguration
            {
                Units = new ReadOnlySet<int>(new[] { 3, 5 }),
                Employees = new ReadOnlySet<int>(new[] { 11 })
            };

            var v2 = (ExtensionsLicenseConfiguration)RoundTrip(CoreLicenseTypeId.ExtensionsLicense, 2, configuration);
            var v2Binding = (ExtensionsLicenseBindingConfiguration)RoundTrip(CoreLicenseTypeId.ExtensionsLicense, 2, binding);

            Assert.Equal(configuration.Extensions, v2.Extensions);
            Assert.Equal(40, v2.UnitsMaxCount);
            Assert.Equal(0, v2.EmployeesMaxCount);

            Assert.Equal(new[] { 3, 5 }, v2Binding.Units.OrderBy(u => u));
            Assert.Null(v2Binding.Employees);
        }

        [Fact]
        public void ExtensionsVersionsBelowThreeUseV2AndAboveThreeHaveNoSerializer()
        {
            var configurations = LicensingSerializationController.Instance.GetConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense);
            var bindings = LicensingSerializationController.Instance.GetBindingConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense);

            Assert.Same(configurations.GetReader(2), configurations.GetReader(0));
            Assert.NotSame(configurations.GetReader(2), configurations.GetReader(3));
            Assert.Null(configurations.GetReader(4));
            Assert.Null(configurations.GetWriter(4));
            Assert.Null(bindings.GetReader(4));
            Assert.Null(bindings.GetWriter(4));
        }

        [Fact]
        public void TerminalsRoundTripUnderAVersionNewerThanAnyFormat()
        {
            const int version = 9;
            var extensions = new[] { Guid.NewGuid() };
            var terminals = new[] { new DeviceId("T-1", ScoutLicensingDevices.ScoutMt700) };

            var read = (TerminalsLicenseConfiguration)RoundTrip(CoreLicenseTypeId.TerminalsLicense, version,
                new TerminalsLicenseConfiguration { Extensions = extensions, TerminalsMaxCount = 12 });
            var readBinding = (TerminalsLicenseBindingConfiguration)RoundTrip(CoreLicenseTypeId.TerminalsLicense, version,
                new TerminalsLicenseBindingConfiguration { Terminals = terminals });

            Assert.Equal(extensions, read.Extensions);
            Assert.Equal(12, read.TerminalsMaxCount);
            Assert.Equal(terminals, readBinding.Terminals);
        }

        [Fact]
        public void ConfigurationOfAnotherLicenceTypeIsWrittenAsAbsent()
        {
            Assert.Null(RoundTrip(CoreLicenseTypeId.TerminalsLicense, 1, new BasicLicenseConfiguration { TerminalsMaxCount = 3 }));
            Assert.Null(RoundTrip(CoreLicenseTypeId.BasicLicense, 2, (ILicenseBindingConfiguration)null));
        }
    }
}
