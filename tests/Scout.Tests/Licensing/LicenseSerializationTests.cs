using System;
using System.Linq;
using System.Runtime.Serialization;
using Scout.CoreLicenses.Infrastructure;
using Scout.CoreLicenses.Infrastructure.BasicLicense;
using Scout.CoreLicenses.Infrastructure.BasicLicense.Serialization;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Licensing;
using Scout.Plugins.Core.Licensing.Serialization;
using Xunit;

namespace Scout.Tests.Licensing
{
    /// <summary>
    /// The licence card of the manager: HttpLicensesRepository reads a LicenseDto and sends a
    /// ConfigurationUpdatingRequest through LicenseWriter/LicenseReader, which pick the embedded
    /// configuration's serializer by licence type and version.
    /// </summary>
    public class LicenseSerializationTests
    {
        static LicenseSerializationTests()
        {
            // As ScopesModule registers them; a second registration of the same type is ignored.
            var controller = LicensingSerializationController.Instance;
            controller.RegisterConfigurationSerializer(CoreLicenseTypeId.BasicLicense, new BasicLicenseSerializer());
            controller.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.BasicLicense, new BasicLicenseSerializer());
            controller.RegisterConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, new ExtensionsLicenseSerializer());
            controller.RegisterBindingConfigurationSerializer(CoreLicenseTypeId.ExtensionsLicense, new ExtensionsLicenseSerializer());
        }

        private static T RoundTrip<T>(T data)
        {
            var bytes = CustomSerializer.Instance.Serialize((ICustomWriter<T>)new LicenseWriter(), data).ToByteArray();
            return CustomSerializer.Instance.Deserialize((ICustomReader<T>)new LicenseReader(), bytes);
        }

        [Fact]
        public void LicenseRoundTripsWithItsSignedConfigurationAndBinding()
        {
            var activation = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var license = new LicenseDto
            {
                LicenseId = Guid.NewGuid(),
                BindingId = Guid.NewGuid(),
                CompanyId = Guid.NewGuid(),
                LicenseType = CoreLicenseTypeId.ExtensionsLicense,
                ActivationDate = activation,
                ExpirationDate = activation.AddYears(1),
                LicenseStatus = LicensingStatusId.Enabled,
                BindingStatus = LicensingStatusId.Disabled,
                Configuration = new ExtensionsLicenseConfiguration { Extensions = new[] { Guid.NewGuid() }, UnitsMaxCount = 30, EmployeesMaxCount = 4 },
                ConfigurationSignature = new byte[] { 1, 2, 3 },
                ConfigurationSignatureTimestamp = activation.AddHours(1),
                BindingConfiguration = new ExtensionsLicenseBindingConfiguration
                {
                    Units = new ReadOnlySet<int>(new[] { 5, 9 }),
                    Employees = new ReadOnlySet<int>(new[] { 2 })
                },
                BindingConfigurationSignature = new byte[] { 9 },
                BindingConfigurationSignatureTimestamp = activation.AddHours(2)
            };

            var read = RoundTrip(license);

            Assert.Equal(license.LicenseId, read.LicenseId);
            Assert.Equal(license.BindingId, read.BindingId);
            Assert.Equal(license.CompanyId, read.CompanyId);
            Assert.Equal(license.ExpirationDate, read.ExpirationDate);
            Assert.Equal(LicensingStatusId.Enabled, read.LicenseStatus);
            Assert.Equal(LicensingStatusId.Disabled, read.BindingStatus);
            // The writer's protocol 3 is the format that carries employees.
            Assert.Equal(3, read.LicenseVersion);
            var configuration = Assert.IsType<ExtensionsLicenseConfiguration>(read.Configuration);
            Assert.Equal(((ExtensionsLicenseConfiguration)license.Configuration).Extensions, configuration.Extensions);
            Assert.Equal(30, configuration.UnitsMaxCount);
            Assert.Equal(4, configuration.EmployeesMaxCount);
            Assert.Equal(new byte[] { 1, 2, 3 }, read.ConfigurationSignature);
            Assert.Equal(activation.AddHours(1), read.ConfigurationSignatureTimestamp);
            var binding = Assert.IsType<ExtensionsLicenseBindingConfiguration>(read.BindingConfiguration);
            Assert.Equal(new[] { 5, 9 }, binding.Units.OrderBy(u => u));
            Assert.Equal(new[] { 2 }, binding.Employees);
            Assert.Equal(new byte[] { 9 }, read.BindingConfigurationSignature);
            Assert.Equal(activation.AddHours(2), read.BindingConfigurationSignatureTimestamp);
        }

        [Fact]
        public void BindingUpdateCarriesTheNewTerminals()
        {
            var terminals = new[] { new DeviceId("U-1", ScoutLicensingDevices.ScoutMt800) };
            var request = new ConfigurationUpdatingRequest
            {
                BindingId = Guid.NewGuid(),
                LicenseType = CoreLicenseTypeId.BasicLicense,
                NewConfiguration = new BasicLicenseBindingConfiguration { Terminals = terminals }
            };

            var read = RoundTrip(request);

            Assert.Equal(request.BindingId, read.BindingId);
            Assert.Equal(CoreLicenseTypeId.BasicLicense, read.LicenseType);
            Assert.Equal(terminals, Assert.IsType<BasicLicenseBindingConfiguration>(read.NewConfiguration).Terminals);
        }

        [Fact]
        public void ConfigurationOfAnUnregisteredLicenceTypeCannotBeWrittenOrRead()
        {
            var unknownType = Guid.NewGuid();
            var license = new LicenseDto { LicenseType = unknownType, Configuration = new BasicLicenseConfiguration() };

            Assert.Throws<SerializationException>(() =>
                CustomSerializer.Instance.Serialize((ICustomWriter<LicenseDto>)new LicenseWriter(), license));

            // A known licence written, then read back as another type: the reader finds no
            // serializer for it either.
            license.LicenseType = CoreLicenseTypeId.BasicLicense;
            var bytes = CustomSerializer.Instance.Serialize((ICustomWriter<LicenseDto>)new LicenseWriter(), license).ToByteArray();
            var typeBytes = CoreLicenseTypeId.BasicLicense.ToByteArray();
            var offset = Enumerable.Range(0, bytes.Length - 16).First(i => bytes.Skip(i).Take(16).SequenceEqual(typeBytes));
            Array.Copy(unknownType.ToByteArray(), 0, bytes, offset, 16);
            Assert.Throws<SerializationException>(() =>
                CustomSerializer.Instance.Deserialize((ICustomReader<LicenseDto>)new LicenseReader(), bytes));
        }
    }
}
