/*
 * Rebuilds the licensing plugin's DTOs, requests and responses from a DeserializationStream. Each
 * explicit ICustomReader<T>.Read puts its body inside ReadNullableClass and then reads fields in a
 * fixed order, which must match the order in which they were written. The three preview shapes
 * each have a private helper, shared by the single-item reader and the collection readers. License
 * and binding configurations are polymorphic: a serializer is looked up by the license type Guid,
 * and a reader is chosen by version number. This means the type and version fields must already
 * have been read from the stream before a configuration can be read.
 */
namespace Scout.Plugins.Core.Licensing.Serialization
{
	using System;
	using System.Runtime.Serialization;
	using Scout.Infrastructure.Serialization;
	using Scout.Licensing.Infrastructure;
	using Scout.Plugins.Core.Scopes;
	// The licensing infrastructure has a response of the same name; this reader reads the plugin's own.
	using LicensingOperationResponse = Scout.Plugins.Core.Licensing.LicensingOperationResponse;

	/// <summary>
	/// Keeps no state of its own; the only outside objects it touches are the singletons
	/// LicensingSerializationController.Instance and CustomSerializer.Instance, used for
	/// configuration lookup.
	/// </summary>
	public class LicenseReader
		: ICustomReader<LicenseDto>,
			ICustomReader<BasicLicensePreviewDto>,
			ICustomReader<BasicLicensePreviewCollectionDto>,
			ICustomReader<LicensingOperationResponse>,
			ICustomReader<ConfigurationUpdatingRequest>,
			ICustomReader<ExtensionLicensePreviewDto>,
			ICustomReader<ExtensionLicensePreviewCollectionDto>,
			ICustomReader<TerminalsLicensePreviewDto>,
		    ICustomReader<TerminalsLicensePreviewCollectionDto>,
			ICustomReader<GuidObjectScopesAssignment>,
			ICustomReader<LicensedUnitsRequest>,
			ICustomReader<LicensedUnitsResponse>,
			ICustomReader<LicenseTerminalsAssignment>
	{
		GuidObjectScopesAssignment ICustomReader<GuidObjectScopesAssignment>.Read(
			DeserializationStream stream)
		{
			return stream.ReadNullableClass(
				o =>
				{
					// Both scope arrays come before the Guid on the stream, even though the Guid
					// is the first constructor argument, so the reads must stay in this order
					// rather than argument order.
					var scopesToAssign = o.ReadArray(o.ReadInt32);
					var scopesToRemove = o.ReadArray(o.ReadInt32);

					return new GuidObjectScopesAssignment(
						o.ReadGuid(),
						scopesToAssign,
						scopesToRemove);
				});
		}

		LicenseTerminalsAssignment ICustomReader<LicenseTerminalsAssignment>.Read(DeserializationStream stream)
		{
			// C# evaluates arguments left to right, so the Guid is read first, then the first
			// device id array, then the second; reordering these arguments would change which
			// bytes each one reads.
			return stream.ReadNullableClass(
				o =>
					new LicenseTerminalsAssignment(
						o.ReadGuid(),
						o.ReadArray(o.ReadDeviceId),
						o.ReadArray(o.ReadDeviceId)));
		}

		LicenseDto ICustomReader<LicenseDto>.Read(DeserializationStream stream)
		{
			return stream
				.ReadNullableClass(
					o =>
					{
						// These ten fixed-size fields lead the record; licenseType and both
						// version numbers must be read here because the configuration reads below
						// depend on them.
						var licenseId = o.ReadGuid();
						var bindingId = o.ReadGuid();
						var companyId = o.ReadGuid();
						var licenseType = o.ReadGuid();
						var activationDate = o.ReadDateTime();
						var expirationDate = o.ReadDateTime();
						var licenseStatus = o.ReadGuid();
						var bindingStatus = o.ReadGuid();
						var licenseVersion = o.ReadInt32();
						var bindingVersion = o.ReadInt32();
						// The configuration's layout depends on licenseType and licenseVersion
						// read above; if ReadConfiguration finds no reader it throws, and the
						// whole LicenseDto read fails.
						var configuration = o.ReadNullableClass(
							() => this.ReadConfiguration(o, licenseType, licenseVersion));
						var configurationSignature = o.ReadByteArray();
						var configurationSignatureTimestamp = o.ReadDateTime();
						// Uses bindingVersion, not licenseVersion, so the license and binding
						// configurations of one license can be at different versions.
						var bindingConfiguration = o.ReadNullableClass(
							() => this.ReadBindingConfiguration(o, licenseType, bindingVersion));
						var bindingConfigurationSignature = o.ReadByteArray();
						var bindingConfigurationSignatureTimestamp = o.ReadDateTime();

						return new LicenseDto
						{
							LicenseId = licenseId,
							BindingId = bindingId,
							CompanyId = companyId,
							LicenseType = licenseType,
							ActivationDate = activationDate,
							ExpirationDate = expirationDate,
							LicenseStatus = licenseStatus,
							BindingStatus = bindingStatus,
							LicenseVersion = licenseVersion,
							BindingVersion = bindingVersion,
							Configuration = configuration,
							ConfigurationSignature = configurationSignature,
							ConfigurationSignatureTimestamp = configurationSignatureTimestamp,
							BindingConfiguration = bindingConfiguration,
							BindingConfigurationSignature = bindingConfigurationSignature,
							BindingConfigurationSignatureTimestamp = bindingConfigurationSignatureTimestamp
						};
					});
		}

		BasicLicensePreviewDto ICustomReader<BasicLicensePreviewDto>.Read(DeserializationStream stream)
		{
			return stream
				.ReadNullableClass(
					o => this.ReadBasicLicensePreview(o));
		}

		/// <summary>
		/// Reads a bare record without any nullable wrapper; callers provide the wrapping, either
		/// ReadNullableClass or one element of ReadNullableArray. BindingVersion is read as a
		/// string here, whereas LicenseDto reads its versions as Int32.
		/// </summary>
		private BasicLicensePreviewDto ReadBasicLicensePreview(DeserializationStream o)
		{
			var licenseId = o.ReadGuid();
			var bindingId = o.ReadGuid();
			var companyId = o.ReadGuid();
			var licenseType = o.ReadGuid();
			var activationDate = o.ReadDateTime();
			var expirationDate = o.ReadDateTime();
			var licenseStatus = o.ReadGuid();
			var bindingStatus = o.ReadGuid();
			var bindingVersion = o.ReadString();
			var terminalMaxCount = o.ReadInt32();
			var terminalCount = o.ReadInt32();
			var isUniversal = o.ReadBoolean();

			return new BasicLicensePreviewDto
			{
				LicenseId = licenseId,
				BindingId = bindingId,
				CompanyId = companyId,
				LicenseType = licenseType,
				ActivationDate = activationDate,
				ExpirationDate = expirationDate,
				LicenseStatus = licenseStatus,
				BindingStatus = bindingStatus,
				BindingVersion = bindingVersion,
				TerminalMaxCount = terminalMaxCount,
				TerminalCount = terminalCount,
				IsUniversal = isUniversal
			};
		}

		ExtensionLicensePreviewDto ICustomReader<ExtensionLicensePreviewDto>.Read(DeserializationStream stream)
		{
			return stream
				.ReadNullableClass(
					o => this.ReadExtensionLicensePreview(o));
		}

		/// <summary>
		/// Shares the eight-field prefix of the basic preview, then reads an Int32 version, unit
		/// and employee counts, and a string array. Max count comes before count on the stream,
		/// even though the initializer lists the employee fields the other way round.
		/// </summary>
		private ExtensionLicensePreviewDto ReadExtensionLicensePreview(DeserializationStream o)
		{
			var licenseId = o.ReadGuid();
			var bindingId = o.ReadGuid();
			var companyId = o.ReadGuid();
			var licenseType = o.ReadGuid();
			var activationDate = o.ReadDateTime();
			var expirationDate = o.ReadDateTime();
			var licenseStatus = o.ReadGuid();
			var bindingStatus = o.ReadGuid();
			var version = o.ReadInt32();
			var unitMaxCount = o.ReadInt32();
			var unitCount = o.ReadInt32();
			var employeeMaxCount = o.ReadInt32();
			var employeeCount = o.ReadInt32();
			var extensions = o.ReadArray(o.ReadString);

			return new ExtensionLicensePreviewDto
			{
				LicenseId = licenseId,
				BindingId = bindingId,
				CompanyId = companyId,
				LicenseType = licenseType,
				ActivationDate = activationDate,
				ExpirationDate = expirationDate,
				LicenseStatus = licenseStatus,
				BindingStatus = bindingStatus,
				Version = version,
				UnitMaxCount = unitMaxCount,
				UnitCount = unitCount,
				Extensions = extensions,
				EmployeeCount = employeeCount,
				EmployeeMaxCount = employeeMaxCount
			};
		}

		TerminalsLicensePreviewDto ICustomReader<TerminalsLicensePreviewDto>.Read(DeserializationStream stream)
		{
			return stream
				.ReadNullableClass(
					o => this.ReadTerminalsLicensePreview(o));
		}

		/// <summary>
		/// Same eight-field prefix, then an Int32 version, terminal max count before terminal
		/// count, and the extension names as a string array.
		/// </summary>
		private TerminalsLicensePreviewDto ReadTerminalsLicensePreview(DeserializationStream o)
		{
			var licenseId = o.ReadGuid();
			var bindingId = o.ReadGuid();
			var companyId = o.ReadGuid();
			var licenseType = o.ReadGuid();
			var activationDate = o.ReadDateTime();
			var expirationDate = o.ReadDateTime();
			var licenseStatus = o.ReadGuid();
			var bindingStatus = o.ReadGuid();
			var version = o.ReadInt32();
			var terminalMaxCount = o.ReadInt32();
			var terminalCount = o.ReadInt32();
			var extensions = o.ReadArray(o.ReadString);

			return new TerminalsLicensePreviewDto
			{
				LicenseId = licenseId,
				BindingId = bindingId,
				CompanyId = companyId,
				LicenseType = licenseType,
				ActivationDate = activationDate,
				ExpirationDate = expirationDate,
				LicenseStatus = licenseStatus,
				BindingStatus = bindingStatus,
				Version = version,
				TerminalMaxCount = terminalMaxCount,
				TerminalCount = terminalCount,
				Extensions = extensions
			};
		}

		BasicLicensePreviewCollectionDto ICustomReader<BasicLicensePreviewCollectionDto>.Read
			(DeserializationStream stream)
		{
			return stream
                .ReadNullableClass(
					o =>
					{
						// Each element is read by the same helper that the single
						// BasicLicensePreviewDto reader uses, so the element layout always matches
						// a standalone preview.
						var previews = o.ReadNullableArray(
							s => this.ReadBasicLicensePreview(s));

						return new BasicLicensePreviewCollectionDto
						{
							Previews = previews
						};
					});
		}

		ExtensionLicensePreviewCollectionDto ICustomReader<ExtensionLicensePreviewCollectionDto>.Read
			(DeserializationStream stream)
		{
			return stream
                .ReadNullableClass(
					o =>
					{
						// Elements share their layout with the single ExtensionLicensePreviewDto
						// reader through the common helper.
						var previews = o.ReadNullableArray(
							s => this.ReadExtensionLicensePreview(s));

						return new ExtensionLicensePreviewCollectionDto
						{
							Previews = previews
						};
					});
		}

		TerminalsLicensePreviewCollectionDto ICustomReader<TerminalsLicensePreviewCollectionDto>.Read(DeserializationStream stream)
		{
			return stream
                .ReadNullableClass(
					o =>
					{
						// Two arrays in sequence: basic previews first, then terminal previews.
						// Swapping these reads would misinterpret the bytes of both.
						var basicLicensePreviews =	o.ReadNullableArray(
							s => this.ReadBasicLicensePreview(s));
						var licensePreviews = o.ReadNullableArray(
							s => this.ReadTerminalsLicensePreview(s));

						return new TerminalsLicensePreviewCollectionDto
						{
							BasicLicensePreviews = basicLicensePreviews,
							LicensePreviews = licensePreviews
						};
					});
		}

		private ILicenseConfiguration ReadConfiguration(DeserializationStream o, Guid licenseType, int licenseVersion)
		{
			// The null-conditional call means a license type with no registered serializer also
			// leaves cr null, so it produces the same SerializationException as an unsupported
			// version.
			var serializer = LicensingSerializationController.Instance.GetConfigurationSerializer(licenseType);
			var cr = serializer?.GetReader(licenseVersion);

			if (cr == null)
			{
				throw new SerializationException($"Version {licenseVersion} of license type {licenseType} is not supported.");
			}

			// The chosen reader reads from the same stream, so the configuration's bytes are
			// consumed in place and reading continues with the signature that follows.
			return CustomSerializer.Instance.Deserialize(
				cr,
				o);
		}

		private ILicenseBindingConfiguration ReadBindingConfiguration(DeserializationStream o, Guid licenseType, int bindingVersion)
		{
			// Mirrors ReadConfiguration but uses the binding-configuration serializer registered
			// for the license type; the binding version selects the reader.
			var serializer = LicensingSerializationController.Instance.GetBindingConfigurationSerializer(licenseType);
			var cr = serializer?.GetReader(bindingVersion);

			if (cr == null)
			{
				throw new SerializationException($"Version {bindingVersion} of binding for license type {licenseType} is not supported.");
			}

			return CustomSerializer.Instance.Deserialize(
				cr,
				o);
		}

		LicensingOperationResponse ICustomReader<LicensingOperationResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(
				o =>
				{
					// A flag followed by a message string; both are always read, whatever the
					// value of success.
					var success = o.ReadBoolean();
					var errorMessage = o.ReadString();

					return new LicensingOperationResponse
					{
						Success = success,
						ErrorMessage = errorMessage
					};
				});
		}

		ConfigurationUpdatingRequest ICustomReader<ConfigurationUpdatingRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(
				o =>
				{
					// Type and version come before the configuration because
					// ReadBindingConfiguration needs them to choose a reader; the same version
					// value is stored as BindingVersion.
					var bindingId = o.ReadGuid();
					var licenseType = o.ReadGuid();
					var version = o.ReadInt32();

					var newConfiguration = o.ReadNullableClass(
						() => this.ReadBindingConfiguration(o, licenseType, version));
					
					return new ConfigurationUpdatingRequest
					{
						BindingId = bindingId,
						LicenseType = licenseType,
						NewConfiguration = newConfiguration,
						BindingVersion = version
					};
				});
		}

		LicensedUnitsRequest ICustomReader<LicensedUnitsRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(
				o =>
				{
					// Extension Guids are read before unit ids; each array's elements are read
					// with the element reader passed in.
					var extensionIds = o.ReadArray(o.ReadGuid);
					var unitIds = o.ReadArray(o.ReadInt32);

					return new LicensedUnitsRequest
					{
						ExtensionIds = extensionIds,
						UnitIds = unitIds
					};
				});
		}

		LicensedUnitsResponse ICustomReader<LicensedUnitsResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(
				o =>
				{
					// Reads through ReadCollection rather than ReadArray, with ReadInt32 reading
					// each id.
					var licensedUnitIds = o.ReadCollection<int>(o.ReadInt32);

					return new LicensedUnitsResponse
					{
						LicensedUnitIds = licensedUnitIds
					};
				});
		}
	}
}
