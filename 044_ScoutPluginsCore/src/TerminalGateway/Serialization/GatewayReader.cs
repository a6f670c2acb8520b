/*
 * Deserializes terminal-gateway messages from a DeserializationStream: creation and id requests,
 * gateway DTOs, runtime status snapshots, port assignments, device id lists, counters and
 * configuration responses. Each explicit ICustomReader<T>.Read hands a private field-by-field
 * method to ReadNullableClass or ReadNullableArray, so nullable and array framing comes from the
 * stream helpers. Port and translation payloads go to the two nested readers held in fields,
 * either through CustomSerializer.Instance.Deserialize or through their ICustomReader interfaces.
 * Every method reads fields in a fixed order that must match the writer, because a read moved or
 * dropped shifts every field after it.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.TerminalGateway.Ports;
using Scout.Plugins.Core.TerminalGateway.Ports.Serialization;
using Scout.Plugins.Core.TerminalGateway.Tasks;
using Scout.Plugins.Core.TerminalGateway.Terminals;
using Scout.Plugins.Core.TerminalGateway.Translations;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Serialization
{
	/// <summary>
	/// Most interfaces are implemented explicitly, so a caller reaches a given Read only through
	/// the matching ICustomReader&lt;T&gt; type.
	/// </summary>
	public class GatewayReader :
		ICustomReader<GatewayDto[]>,
		ICustomReader<GatewayDto>,
		ICustomReader<GatewayCreationRequest>,
		ICustomReader<GatewayCreationRequestV2>,
		ICustomReader<GatewayPortIdRequest>,
		ICustomReader<GatewayPortCreationRequest>,
		ICustomReader<GatewayTranslationIdRequest>,
		ICustomReader<GatewayTranslationCreationRequest>,

		ICustomReader<GatewayInfo>,
		ICustomReader<GatewayInfo[]>,
		ICustomReader<GatewayInfoDto>,
		ICustomReader<GatewayInfoDtoCollection>,
		ICustomReader<GatewayPortTerminalsAssignRequest>,
        ICustomReader<DeviceIdsResponse>,
        ICustomReader<GatewaysCountingInfoDto>,
        ICustomReader<GatewayConfig>,
        ICustomReader<GatewayConfigResponse>
	{
		/// <summary>
		/// The array form uses the same element method as the single GatewayDto reader, so both
		/// share one element layout.
		/// </summary>
		GatewayDto[] ICustomReader<GatewayDto[]>.Read(DeserializationStream stream)
			=> stream.ReadNullableArray(ReadGatewayDto);

		GatewayDto ICustomReader<GatewayDto>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayDto);

		GatewayCreationRequest ICustomReader<GatewayCreationRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadCreationRequest);

		GatewayCreationRequestV2 ICustomReader<GatewayCreationRequestV2>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadCreationRequestV2);

		GatewayPortIdRequest ICustomReader<GatewayPortIdRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayPortIdRequest);

		GatewayPortCreationRequest ICustomReader<GatewayPortCreationRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayPortCreationRequest);

		GatewayTranslationIdRequest ICustomReader<GatewayTranslationIdRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayTranslationIdRequest);

		GatewayTranslationCreationRequest ICustomReader<GatewayTranslationCreationRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayTranslationCreationRequest);

		/// <summary>
		/// Wire order is four strings: Login, Password, Description, Name.
		/// </summary>
		private static GatewayCreationRequest ReadCreationRequest(DeserializationStream stream)
		{
            return new GatewayCreationRequest
            {
                Login = stream.ReadString(),
                Password = stream.ReadString(),
                Description = stream.ReadString(),
                Name = stream.ReadString()
            };
        }

		/// <summary>
		/// Same four strings as the first creation request, followed by two booleans. The booleans
		/// are read and not stored, but the reads must stay, or the stream is left two booleans
		/// behind for whatever is read next.
		/// </summary>
		private static GatewayCreationRequestV2 ReadCreationRequestV2(DeserializationStream stream)
		{
			var login = stream.ReadString();
			var password = stream.ReadString();
			var description = stream.ReadString();
			var name = stream.ReadString();
			stream.ReadBoolean();
			stream.ReadBoolean();
		    return new GatewayCreationRequestV2
		    {
		        Login = login,
		        Password = password,
		        Description = description,
		        Name = name
		    };
		}

        /// <summary>
        /// Layout is id, login, description, creation date, name, then the firmware auto-update
        /// flag.
        /// </summary>
        private static GatewayDto ReadGatewayDto(DeserializationStream stream)
		{
		    return new GatewayDto
		    {
		        Id = stream.ReadInt32(),
		        Login = stream.ReadString(),
		        Description = stream.ReadString(),
		        CreatedDate = stream.ReadDateTime(),
		        Name = stream.ReadString(),
		        EnableAutoUpdateFirmware = stream.ReadBoolean()
		    };
		}

        private static GatewayPortIdRequest ReadGatewayPortIdRequest(DeserializationStream stream)
		{
		    return new GatewayPortIdRequest
		    {
		        GatewayId = stream.ReadInt32(),
		        PortId = stream.ReadGuid()
		    };
		}

		/// <summary>
		/// The gateway id comes before the port settings on the wire, and the locals keep that
		/// order explicit.
		/// </summary>
		private GatewayPortCreationRequest ReadGatewayPortCreationRequest(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			var settings = ReadGatewayPortSettings(stream);
		    return new GatewayPortCreationRequest
		    {
		        GatewayId = gatewayId,
		        Settings = settings
		    };
		}

		/// <summary>
		/// Port settings go to the shared port reader through CustomSerializer rather than being
		/// read field by field here.
		/// </summary>
		private GatewayPortSettings ReadGatewayPortSettings(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<GatewayPortSettings>(_gatewayPortReader, stream);
		}

        private static GatewayTranslationIdRequest ReadGatewayTranslationIdRequest(DeserializationStream stream)
		{
		    return new GatewayTranslationIdRequest
		    {
		        GatewayId = stream.ReadInt32(),
		        TranslationId = stream.ReadGuid()
		    };
		}

		/// <summary>
		/// The translation is read by calling the translation reader's GatewayTranslation interface
		/// directly, with no extra nullable wrapper added here.
		/// </summary>
		private GatewayTranslationCreationRequest ReadGatewayTranslationCreationRequest(DeserializationStream stream)
		{
		    return new GatewayTranslationCreationRequest
		    {
		        GatewayId = stream.ReadInt32(),
		        Translation = ((ICustomReader<GatewayTranslation>)_translationReader).Read(stream)
		    };
		}

        GatewayInfo ICustomReader<GatewayInfo>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayInfo);

		GatewayInfo[] ICustomReader<GatewayInfo[]>.Read(DeserializationStream stream)
			=> stream.ReadNullableArray(ReadGatewayInfo);

        GatewayInfoDto ICustomReader<GatewayInfoDto>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadTerminalGatewayInfoDto);

		GatewayInfoDtoCollection ICustomReader<GatewayInfoDtoCollection>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadTerminalGatewayInfoDtoCollection);

		GatewayPortTerminalsAssignRequest ICustomReader<GatewayPortTerminalsAssignRequest>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewayPortTerminalsAsignRequest);

		DeviceIdsResponse ICustomReader<DeviceIdsResponse>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadDeviceIdsResponse);

		GatewaysCountingInfoDto ICustomReader<GatewaysCountingInfoDto>.Read(DeserializationStream stream)
			=> stream.ReadNullableClass(ReadGatewaysCountingInfoDto);

		/// <summary>
		/// Layout is gateway id, port id, two more guids for the added and removed values, then an
		/// array of device ids, each read with stream.ReadDeviceId.
		/// </summary>
		private GatewayPortTerminalsAssignRequest ReadGatewayPortTerminalsAsignRequest(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			var portId = stream.ReadGuid();
			var added = stream.ReadGuid();
			var removed = stream.ReadGuid();
			var ids = stream.ReadArray(stream.ReadDeviceId);

			return new GatewayPortTerminalsAssignRequest(gatewayId, portId, added, removed, ids);
		}

		/// <summary>
		/// Runtime snapshot: start flag, start time, uptime, memory as UInt64, total and active
		/// terminal counts as UInt32, then nullable arrays of port infos and translation infos.
		/// </summary>
		private GatewayInfo ReadGatewayInfo(DeserializationStream stream)
		{
		    return new GatewayInfo
		    {
		        IsStarted = stream.ReadBoolean(),
		        StartTime = stream.ReadDateTime(),
		        UpTime = stream.ReadTimeSpan(),
		        MemoryUsed = stream.ReadUInt64(),
		        TotalTerminals = stream.ReadUInt32(),
		        ActiveTerminals = stream.ReadUInt32(),
		        Ports = stream.ReadNullableArray(ReadGatewayPortInfo),
		        Translations = stream.ReadNullableArray(ReadGatewayTranslation)
		    };
		}

		/// <summary>
		/// Holds the same fields as GatewayInfo, with an id, name and description in front,
		/// IsStarted read as a nullable boolean, and LastUpdateTime placed between UpTime and
		/// MemoryUsed, so the two layouts are not interchangeable.
		/// </summary>
		private GatewayInfoDto ReadTerminalGatewayInfoDto(DeserializationStream stream)
		{
			return new GatewayInfoDto
			{
				GatewayId = stream.ReadInt32(),
				GatewayName = stream.ReadString(),
				GatewayDescription = stream.ReadString(),
				IsStarted = stream.ReadNullableBoolean(),
				StartTime = stream.ReadDateTime(),
				UpTime = stream.ReadTimeSpan(),
				LastUpdateTime = stream.ReadDateTime(),
				MemoryUsed = stream.ReadUInt64(),
				TotalTerminals = stream.ReadUInt32(),
				ActiveTerminals = stream.ReadUInt32(),
				Ports = stream.ReadNullableArray(ReadGatewayPortInfo),
				Translations = stream.ReadNullableArray(ReadGatewayTranslation),
			};
		}

		private GatewayPortInfo ReadGatewayPortInfo(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<GatewayPortInfo>(_gatewayPortReader, stream);
		}

		private GatewayTranslationInfo ReadGatewayTranslation(DeserializationStream stream)
		{
			return CustomSerializer.Instance.Deserialize<GatewayTranslationInfo>(_translationReader, stream);
		}

		/// <summary>
		/// Both nested readers are created once per GatewayReader and shared by every method that
		/// reads ports or translations; field initializers run at construction, so they exist
		/// before any Read is called.
		/// </summary>
		private readonly GatewayPortReader _gatewayPortReader = new GatewayPortReader();
		private readonly GatewayTranslationReader _translationReader = new GatewayTranslationReader();

		/// <summary>
		/// A collection is a nullable array of GatewayInfoDto items, each in the layout read by
		/// ReadTerminalGatewayInfoDto.
		/// </summary>
		private GatewayInfoDtoCollection ReadTerminalGatewayInfoDtoCollection(DeserializationStream stream)
		{
			return new GatewayInfoDtoCollection
			{
				Gateways = stream.ReadNullableArray(ReadTerminalGatewayInfoDto),
			};
		}


		/// <summary>
		/// The boolean comes first on the wire, even though it is the second constructor argument,
		/// so it is read into a local before the id array.
		/// </summary>
		private DeviceIdsResponse ReadDeviceIdsResponse(DeserializationStream stream)
		{
			var referenceAssigned = stream.ReadBoolean();
			return new DeviceIdsResponse(stream.ReadArray(stream.ReadDeviceId), referenceAssigned);
		}

		/// <summary>
		/// Both counts are read before the success flag is checked, so the stream advances by the
		/// same amount on failure and on success. The constructor takes the counts in reverse of
		/// wire order: wire values (true, 3, 5) give new GatewaysCountingInfoDto(5, 3).
		/// </summary>
		private GatewaysCountingInfoDto ReadGatewaysCountingInfoDto(DeserializationStream stream)
		{
            var succes = stream.ReadBoolean();

			var activePortsCount = stream.ReadInt64();
			var undoredCount = stream.ReadInt64();

			if (!succes)
			    return GatewaysCountingInfoDto.CreateFailedResponse();

		    return new GatewaysCountingInfoDto(undoredCount, activePortsCount);
		}

        GatewayConfig ICustomReader<GatewayConfig>.Read(DeserializationStream stream)
            => stream.ReadNullableClass(ReadGatewayConfig);

        /// <summary>
        /// This public method is the implicit implementation of
        /// ICustomReader&lt;GatewayConfigResponse&gt;.
        /// </summary>
        public GatewayConfigResponse Read(DeserializationStream stream)
            => stream.ReadNullableClass(ReadGatewayConfigResponse);

        /// <summary>
        /// Config, time, success flag and error string are all read whatever the flag says. The
        /// flag then picks the constructor: on success the error string is dropped, and on failure
        /// the config and time are dropped.
        /// </summary>
        public GatewayConfigResponse ReadGatewayConfigResponse(DeserializationStream stream)
        {
            var config = stream.ReadNullableClass(ReadGatewayConfig);
            var time = stream.ReadDateTime();

            var isSuccess = stream.ReadBoolean();
            var error = stream.ReadString();

            return isSuccess ? 
                new GatewayConfigResponse(config, time) : 
                new GatewayConfigResponse(error);
        }

        /// <summary>
        /// Ports are read before translations, and each is a nullable collection whose entries
        /// carry a trailing reference flag.
        /// </summary>
        private GatewayConfig ReadGatewayConfig(DeserializationStream stream)
        {
            var ports = stream.ReadNullableCollection(ReadGatewayPortConfig);
            var translations = stream.ReadNullableCollection(ReadGatewayTranslationConfig);

            return new GatewayConfig(ports, translations);
        }

        /// <summary>
        /// Each entry is a translation read through the translation reader, followed by one boolean
        /// marking it as a reference.
        /// </summary>
        private GatewayTranslationConfig ReadGatewayTranslationConfig(DeserializationStream stream)
        {
            var translation = ((ICustomReader<GatewayTranslation>)_translationReader).Read(stream);
            var isReference = stream.ReadBoolean();
            return new GatewayTranslationConfig(translation, isReference);
        }

        /// <summary>
        /// Each entry is a port read through the port reader's GatewayPort interface, followed by
        /// its reference boolean.
        /// </summary>
        private GatewayPortConfig ReadGatewayPortConfig(DeserializationStream stream)
        {
            var port = ((ICustomReader<GatewayPort>)_gatewayPortReader).Read(stream);
            var isReference = stream.ReadBoolean();
            return new GatewayPortConfig(port, isReference);
        }
    }
}
