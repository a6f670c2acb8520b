/*
 * Rebuilds this plugin's unit, terminal, scope, device and license-filter objects from a
 * DeserializationStream. Each public entry point is an ICustomReader<T>.Read method. All of them
 * except the ScopeUnitIdsResponse one pass a private ReadX method to stream.ReadNullableClass, and
 * that ReadX then reads the object's fields one after another. Nested objects and element lists
 * are read by handing other ReadX methods to ReadNullableClass, ReadArray, ReadNullableArray,
 * ReadCollection or ReadNullableCollection, so one top-level call can walk a whole tree of
 * objects. No state is kept between calls. The only contract is that every method reads values in
 * exactly the order the matching writer put them into the stream.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.Terminals;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Units.Serialization
{
	/// <summary>
	/// The class holds no fields, so one instance can serve every listed type. A caller picks the
	/// type by the ICustomReader&lt;T&gt; interface it asks for, because each Read below is an
	/// explicit implementation except the one for ScopeUnitIdsResponse.
	/// </summary>
	public class UnitsReader :
		ICustomReader<UnitDto>,
		ICustomReader<UnitDtoCollection>,
		ICustomReader<TerminalDto>,
		ICustomReader<TerminalDtoCollection>,
		ICustomReader<DeviceIdsCollection>,
		ICustomReader<CreateTerminalsRequest>,
		ICustomReader<CreateTerminalsRequestV2>,
		ICustomReader<CreateTerminalsResponse>,
		ICustomReader<UnitTypeDto>,
		ICustomReader<UnitTypeDtoCollection>,
		ICustomReader<ScopeUnitsDto>,
		ICustomReader<ScopeUnitsDtoCollection>,
        ICustomReader<UnitScopesPreviewDto>,
        ICustomReader<UnitScopesPreviewDtoCollection>,
        ICustomReader<UnitPreviewDto>,
        ICustomReader<UnitPreviewDtoCollection>,
        ICustomReader<UnitsCountInfo>,
        ICustomReader<TerminalPreviewDto>,
        ICustomReader<TerminalPreviewDtoCollection>,
	    ICustomReader<UnitsDevicesCollectionDto>,
        ICustomReader<LicenseFiltrationTerminalsRequest>,
        ICustomReader<LicenseFiltrationUnitsRequest>,
        ICustomReader<TerminalConfigAccessCollection>,
        ICustomReader<ScopesUnitsCountCollectionDto>,
        ICustomReader<ScopeUnitIdsResponse>,
	    ICustomReader<TerminalAutoUpdateFirmwareCollection>
	{
		#region ICustomReader Members

		/// <summary>
		/// Like the other explicit Read methods, this one hands the private reader to
		/// ReadNullableClass rather than calling it directly. The stream therefore settles the
		/// absent-object case before any UnitDto field is read.
		/// </summary>
		UnitDto ICustomReader<UnitDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitDto);
		}

		UnitDtoCollection ICustomReader<UnitDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitCollectionDto);
		}

		TerminalDto ICustomReader<TerminalDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadTerminalDto);
		}

		TerminalDtoCollection ICustomReader<TerminalDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadTerminalDtoCollection);
		}

		DeviceIdsCollection ICustomReader<DeviceIdsCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadDeviceIdsCollection);
		}

		CreateTerminalsRequest ICustomReader<CreateTerminalsRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadCreateTerminalsRequest);
		}

        CreateTerminalsRequestV2 ICustomReader<CreateTerminalsRequestV2>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadCreateTerminalsRequestV2);
        }

		CreateTerminalsResponse ICustomReader<CreateTerminalsResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadCreateTerminalsResponse);
		}

		UnitTypeDto ICustomReader<UnitTypeDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitTypeDto);
		}

		UnitTypeDtoCollection ICustomReader<UnitTypeDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUnitTypeDtoCollection);
		}

		ScopeUnitsDto ICustomReader<ScopeUnitsDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadScopeUnitsDto);
		}

		ScopeUnitsDtoCollection ICustomReader<ScopeUnitsDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadScopeUnitsDtoCollection);
		}

        UnitScopesPreviewDto ICustomReader<UnitScopesPreviewDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitScopesPreviewDto);
        }

        UnitScopesPreviewDtoCollection ICustomReader<UnitScopesPreviewDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitScopesPreviewDtoCollection);
        }

        UnitPreviewDto ICustomReader<UnitPreviewDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitPreviewDto);
        }

        UnitPreviewDtoCollection ICustomReader<UnitPreviewDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitPreviewDtoCollection);
        }

        UnitsCountInfo ICustomReader<UnitsCountInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitsCountInfo);
        }

        TerminalPreviewDto ICustomReader<TerminalPreviewDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalPreviewDto);
        }

        TerminalPreviewDtoCollection ICustomReader<TerminalPreviewDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalPreviewDtoCollection);
        }

        LicenseFiltrationTerminalsRequest ICustomReader<LicenseFiltrationTerminalsRequest>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseFiltrationTerminalsRequest);
        }

        LicenseFiltrationUnitsRequest ICustomReader<LicenseFiltrationUnitsRequest>.Read(
            DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadLicenseFiltrationUnitsRequest);
        }

        /// <summary>
        /// Reads a Guid, then one byte cast straight to TerminalLicenseFilter. The enum's numeric
        /// values are the stream values, so renumbering the enum changes what existing data decodes
        /// to.
        /// </summary>
        private LicenseFiltrationTerminalsRequest ReadLicenseFiltrationTerminalsRequest(DeserializationStream stream)
        {
            var parentCompanyId = stream.ReadGuid();
            var licenseFilter = (TerminalLicenseFilter) stream.ReadByte();
            return new LicenseFiltrationTerminalsRequest(parentCompanyId, licenseFilter);
        }

        /// <summary>
        /// Reads four values in a fixed order: an Int32 scope id, one byte cast to
        /// UnitLicenseFilter, an array of hidden scope Guids, then the parent company Guid.
        /// Swapping any two reads shifts every later value.
        /// </summary>
        private static LicenseFiltrationUnitsRequest ReadLicenseFiltrationUnitsRequest(DeserializationStream stream)
        {
            var scopeId = stream.ReadInt32();
            var licenseFilter = (UnitLicenseFilter) stream.ReadByte();
            var hiddenScopesIds = stream.ReadArray(str => str.ReadGuid());
            var parentCompanyId = stream.ReadGuid();
            return new LicenseFiltrationUnitsRequest(scopeId, licenseFilter, hiddenScopesIds, parentCompanyId);
        }

        private TerminalPreviewDto ReadTerminalPreviewDto(DeserializationStream stream)
        {
            // Object initializer members are evaluated left to right, so the order written here is
            // the order read from the stream: terminal id, device id, then the Int32 array of
            // scope ids.
            return new TerminalPreviewDto
                   {
                       TerminalId = stream.ReadInt32(), DeviceId = stream.ReadDeviceId(), ScopesId = stream.ReadArray(stream.ReadInt32)
                   };
        }

        /// <summary>
        /// Outer DTO lists in this class are read with ReadNullableArray, while inner id lists use
        /// ReadArray. Whichever call reads a list must stay paired with the call the writer used
        /// for it.
        /// </summary>
        private TerminalPreviewDtoCollection ReadTerminalPreviewDtoCollection(DeserializationStream stream)
        {
            return new TerminalPreviewDtoCollection
                   {
                       TerminalPreviews = stream.ReadNullableArray(ReadTerminalPreviewDto)
                   };
        }

        /// <summary>
        /// The collection is built by its constructor from a single array of device ids and has no
        /// other fields.
        /// </summary>
        private static DeviceIdsCollection ReadDeviceIdsCollection(DeserializationStream stream)
        {
            return new DeviceIdsCollection(stream.ReadArray(stream.ReadDeviceId));
        }

        /// <summary>
        /// Reads two arrays back to back: all scope entries first, then all position entries. Each
        /// element is a pair of Int32 values read by the two helpers below.
        /// </summary>
        private static UnitsCountInfo ReadUnitsCountInfo(DeserializationStream stream)
        {
            var scopeUnitsInfo = stream.ReadArray(ReadScopeUnitsInfo);
            var positionUnitsInfo = stream.ReadArray(ReadPositionUnitsInfo);

            return new UnitsCountInfo
                   {
                       ScopeUnits = scopeUnitsInfo,
                       PositionUnits = positionUnitsInfo
                   };
        }

        /// <summary>
        /// Scope id first, then unit count, both plain Int32 values.
        /// </summary>
        private static ScopeUnitsInfo ReadScopeUnitsInfo(DeserializationStream stream)
        {
            var scopeId = stream.ReadInt32();
            var unitsCount = stream.ReadInt32();
            return new ScopeUnitsInfo
                   {
                       ScopeId = scopeId, 
                       UnitsCount = unitsCount
                   };
        }

        /// <summary>
        /// Same two-Int32 layout as ReadScopeUnitsInfo, with a position id in place of the scope
        /// id.
        /// </summary>
        private static PositionUnitsInfo ReadPositionUnitsInfo(DeserializationStream stream)
        {
            var positionId = stream.ReadInt32();
            var unitsCount = stream.ReadInt32();
            return new PositionUnitsInfo
                   {
                       PositionId = positionId, 
                       UnitsCount = unitsCount
                   };
        }

        /// <summary>
        /// Starts with the same three fields as UnitPreviewDto (id, name, state number). It then
        /// reads the Int32 array of scope ids instead of description, owner and unit type.
        /// </summary>
        private static UnitScopesPreviewDto ReadUnitScopesPreviewDto(DeserializationStream stream)
	    {
	        return new UnitScopesPreviewDto
	               {
	                   UnitId = stream.ReadInt32(),
	                   UnitName = stream.ReadString(),
	                   StateNumber = stream.ReadString(),
	                   ScopesId = stream.ReadArray(stream.ReadInt32)
	               };
	    }

        /// <summary>
        /// UnitType is the last field and is read through ReadNullableClass, so a preview can come
        /// back with no unit type.
        /// </summary>
        private static UnitPreviewDto ReadUnitPreviewDto(DeserializationStream stream)
        {
            return new UnitPreviewDto
                   {
                       UnitId = stream.ReadInt32(),
                       UnitName = stream.ReadString(),
                       StateNumber = stream.ReadString(),
                       Description = stream.ReadString(),
                       Owner = stream.ReadString(),
                       UnitType = stream.ReadNullableClass(ReadUnitTypeDto)
                   };
        }

        private static UnitScopesPreviewDtoCollection ReadUnitScopesPreviewDtoCollection(
                DeserializationStream stream)
        {
            return new UnitScopesPreviewDtoCollection
                   {
                       UnitPreviews = stream.ReadNullableArray(ReadUnitScopesPreviewDto)
                   };
        }

        private static UnitPreviewDtoCollection ReadUnitPreviewDtoCollection(DeserializationStream stream)
        {
            return new UnitPreviewDtoCollection
                   {
                       Units = stream.ReadNullableArray(ReadUnitPreviewDto)
                   };
        }

	    /// <summary>
	    /// Reads the scope id, the name, then the array of unit ids listed under that scope.
	    /// </summary>
	    private static ScopeUnitsDto ReadScopeUnitsDto(DeserializationStream stream)
		{
			return new ScopeUnitsDto
			       {
			           ScopeId = stream.ReadInt32(), Name = stream.ReadString(), UnitIds = stream.ReadArray(stream.ReadInt32)
			       };
		}

		private static ScopeUnitsDtoCollection ReadScopeUnitsDtoCollection(DeserializationStream stream)
		{
			return new ScopeUnitsDtoCollection
			       {
			           Scopes = stream.ReadNullableArray(ReadScopeUnitsDto)
			       };
		}

		/// <summary>
		/// The field order here is the stream order and does not follow the class layout. Brand
		/// comes first, Role is a single byte cast to PositionRole, and UnitId sits in the middle
		/// after StateNumber. UnitType is read as a nullable nested object and UnitTypeId
		/// separately as a nullable Int32, so either, both or neither can be set. Terminal goes
		/// through ReadTerminalDto, which can itself read a nested UnitDto. The recursion stops
		/// only where the stream marks an object absent.
		/// </summary>
		private UnitDto ReadUnitDto(DeserializationStream stream)
		{
			return new UnitDto
			       {
			           Brand = stream.ReadString(), Role = (PositionRole) stream.ReadByte(), Color = stream.ReadString(), Description = stream.ReadString(),
			           GarageNumber = stream.ReadString(), Model = stream.ReadString(), Name = stream.ReadString(), Owner = stream.ReadString(),
			           Registration = stream.ReadString(), StateNumber = stream.ReadString(), UnitId = stream.ReadInt32(), VinNumber = stream.ReadString(),
			           Year = stream.ReadString(), CompanyId = stream.ReadInt32(), OlsonId = stream.ReadString(), Power = stream.ReadString(),
			           UnitType = stream.ReadNullableClass(ReadUnitTypeDto), UnitTypeId = stream.ReadNullable(stream.ReadInt32),
			           Terminal = stream.ReadNullableClass(ReadTerminalDto)
			       };
		}

		private UnitDtoCollection ReadUnitCollectionDto(DeserializationStream stream)
		{
			return new UnitDtoCollection
			       {
			           Units = stream.ReadNullableArray(ReadUnitDto)
			       };
		}

		/// <summary>
		/// DeviceId comes first. Role and ConfiguratorAccessType are single bytes cast to their
		/// enums, and UnitId is a nullable Int32 read before the nested Unit.
		/// ConfiguratorAccessType and EnableAutoUpdateFirmware come after that nested Unit, so they
		/// are read only once the whole UnitDto, including any Terminal inside it, has been
		/// consumed.
		/// </summary>
		private TerminalDto ReadTerminalDto(DeserializationStream stream)
		{
			return new TerminalDto
			       {
			           DeviceId = stream.ReadDeviceId(), DeviceRevision = stream.ReadString(), EnableLog = stream.ReadBoolean(), FirmwareVersion = stream.ReadString(), Password = stream.ReadString(),
			           UsePassword = stream.ReadBoolean(), Role = (PositionRole) stream.ReadByte(), SimNumber = stream.ReadString(), TerminalId = stream.ReadInt32(), CompanyId = stream.ReadInt32(), 
                       UnitId = stream.ReadNullable(stream.ReadInt32), Unit = stream.ReadNullableClass(ReadUnitDto),
                       ConfiguratorAccessType = (TerminalConfigAccessType)stream.ReadByte(),
                       EnableAutoUpdateFirmware = stream.ReadBoolean()
			       };
		}

		private TerminalDtoCollection ReadTerminalDtoCollection(DeserializationStream stream)
		{
			return new TerminalDtoCollection
			       {
			           Terminals = stream.ReadNullableArray(ReadTerminalDto)
			       };
		}

		/// <summary>
		/// Reads the template terminal (which may be absent), the serials as UInt64 values, the
		/// scope ids, then the CreateUnits flag.
		/// </summary>
		private CreateTerminalsRequest ReadCreateTerminalsRequest(DeserializationStream stream)
		{
			return new CreateTerminalsRequest
			       {
			           TerminalTemplate = stream.ReadNullableClass(ReadTerminalDto), Serials = stream.ReadArray(stream.ReadUInt64),
			           ScopeIds = stream.ReadArray(stream.ReadInt32), CreateUnits = stream.ReadBoolean()
			       };
		}

        /// <summary>
        /// Matches CreateTerminalsRequest up to CreateUnits, except that serials are strings here,
        /// and then adds an optional UnitTemplate. Because of both differences, neither request
        /// type can read data written for the other.
        /// </summary>
        private CreateTerminalsRequestV2 ReadCreateTerminalsRequestV2(DeserializationStream stream)
        {
            return new CreateTerminalsRequestV2
            {
                TerminalTemplate = stream.ReadNullableClass(ReadTerminalDto),
                Serials = stream.ReadArray(stream.ReadString),
                ScopeIds = stream.ReadArray(stream.ReadInt32),
                CreateUnits = stream.ReadBoolean(),
                UnitTemplate = stream.ReadNullableClass(ReadUnitDto)
            };
        }

		/// <summary>
		/// Created items are read with ReadNullableCollection and invalid serials with
		/// ReadCollection. Both are passed to the constructor in that order.
		/// </summary>
		private static CreateTerminalsResponse ReadCreateTerminalsResponse(DeserializationStream stream)
		{
			var createdTerminalsInfo = stream.ReadNullableCollection(ReadCreateTerminalsResponseItem);
			var invalidSerials = stream.ReadCollection(stream.ReadString);

			return new CreateTerminalsResponse(createdTerminalsInfo, invalidSerials);
		}

		/// <summary>
		/// Reads the serial string, the device id as a plain Int32 (not through ReadDeviceId), then
		/// an optional unit id.
		/// </summary>
		private static CreateTerminalsResponseItem ReadCreateTerminalsResponseItem(DeserializationStream stream)
		{
			var serial = stream.ReadString();
			var deviceId = stream.ReadInt32();
			var unitId = stream.ReadNullable(stream.ReadInt32);

			return new CreateTerminalsResponseItem(serial, deviceId, unitId);
		}

		/// <summary>
		/// Reads id, name, description. Used for top-level UnitTypeDto reads and also nested inside
		/// UnitDto and UnitPreviewDto.
		/// </summary>
		private static UnitTypeDto ReadUnitTypeDto(DeserializationStream stream)
		{
			return new UnitTypeDto
			       {
			           UnitTypeId = stream.ReadInt32(), Name = stream.ReadString(), Description = stream.ReadString()
			       };
		}

		private static UnitTypeDtoCollection ReadUnitTypeDtoCollection(DeserializationStream stream)
		{
			return new UnitTypeDtoCollection
			       {
			           UnitTypes = stream.ReadNullableArray(ReadUnitTypeDto)
			       };
		}

		#endregion

        /// <summary>
        /// This Read and the ones after it follow the same ReadNullableClass pattern as those
        /// inside the region above.
        /// </summary>
        UnitsDevicesCollectionDto ICustomReader<UnitsDevicesCollectionDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadUnitsDevicesCollectionDto);
        }

        private UnitsDevicesCollectionDto ReadUnitsDevicesCollectionDto(DeserializationStream stream)
        {
            var unitsDevices = stream.ReadNullableArray(ReadUnitDeviceDto);

            return new UnitsDevicesCollectionDto
                       {
                           UnitsDevices = unitsDevices
                       };
        }

        /// <summary>
        /// The unit id is always present. The device id is wrapped in ReadNullable, so a unit
        /// without a device decodes with a null DeviceId.
        /// </summary>
        private UnitDeviceDto ReadUnitDeviceDto(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var deviceId = stream.ReadNullable(stream.ReadDeviceId);

            return new UnitDeviceDto
            {
                UnitId = unitId,
                DeviceId = deviceId
            };
        }

        /// <summary>
        /// Reads a terminal id, then one byte cast to TerminalConfigAccessType.
        /// </summary>
        private TerminalConfigAccessDto ReadTerminalConfigAccessDto(DeserializationStream stream)
        {
            return new TerminalConfigAccessDto
                       {
                           TerminalId = stream.ReadInt32(),
                           ConfigAccessType = (TerminalConfigAccessType)stream.ReadByte()
                       };
        }

        TerminalConfigAccessCollection ICustomReader<TerminalConfigAccessCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalAccessConfigCollection);
        }

        private TerminalConfigAccessCollection ReadTerminalAccessConfigCollection(DeserializationStream stream)
        {
            var terminalConfigAccessDtos = stream.ReadNullableArray(ReadTerminalConfigAccessDto);
            return new TerminalConfigAccessCollection
                       {
                           TerminalConfigAccessDtos = terminalConfigAccessDtos
                       };
        }

        ScopesUnitsCountCollectionDto ICustomReader<ScopesUnitsCountCollectionDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadScopesUnitsCountCollectionDto);
        }

        /// <summary>
        /// Unlike most collections in this class, this one is built by its constructor from
        /// ReadNullableCollection rather than by an object initializer.
        /// </summary>
        private ScopesUnitsCountCollectionDto ReadScopesUnitsCountCollectionDto(DeserializationStream stream)
        {
            return new ScopesUnitsCountCollectionDto(
                    stream.ReadNullableCollection(ReadScopeUnitsCountDto));
        }

        /// <summary>
        /// Reads four values in order: Int32 id, name, a parent id that can come back null, then
        /// the Int32 unit count, which goes to the constructor last.
        /// </summary>
        private ScopesUnitsCountDto ReadScopeUnitsCountDto(DeserializationStream stream)
        {
            var scopeId = stream.ReadInt32();
            var scopeName = stream.ReadString();
            var parentId = stream.ReadNullable(stream.ReadInt32);
            var nodeUnitCount = stream.ReadInt32();

            return new ScopesUnitsCountDto(scopeId, scopeName, parentId, nodeUnitCount);
        }

        /// <summary>
        /// This is the implicit implementation of ICustomReader&lt;ScopeUnitIdsResponse&gt;. It is
        /// not wrapped in ReadNullableClass, so it always reads an error string followed by an
        /// array. Both are read before the check, so the stream ends up past the whole response
        /// whichever constructor is chosen. For example, an error "x" plus two scope entries yields
        /// ScopeUnitIdsResponse("x") and the two entries are dropped.
        /// </summary>
        public ScopeUnitIdsResponse Read(DeserializationStream stream)
        {
            var error = stream.ReadString();
            var scopeIdses = stream.ReadArray(ReadScopeUnitIds);
            // IsNullOrEmpty treats null and "" alike, so either one leads to the constructor that
            // takes the array.
            if (!string.IsNullOrEmpty(error))
            {
                return new ScopeUnitIdsResponse(error);
            }

            return new ScopeUnitIdsResponse(scopeIdses);
        }

        /// <summary>
        /// Reads the scope id, the scope name, then that scope's array of Int32 unit ids.
        /// </summary>
        private ScopeUnitIds ReadScopeUnitIds(DeserializationStream stream)
        {
            var scopeId = stream.ReadInt32();
            var scopeName = stream.ReadString();
            var unitIds = stream.ReadArray(stream.ReadInt32);
            return new ScopeUnitIds(scopeId, scopeName, unitIds);
        }

        /// <summary>
        /// Same ReadNullableClass wrapping as the other explicit readers.
        /// </summary>
        TerminalAutoUpdateFirmwareCollection ICustomReader<TerminalAutoUpdateFirmwareCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalAutoUpdateFirmwareCollection);
        }

        /// <summary>
        /// Each element is read by ReadAutoUpdateFirmwareDto through ReadNullableArray and stored
        /// as the collection's only field.
        /// </summary>
        private TerminalAutoUpdateFirmwareCollection ReadTerminalAutoUpdateFirmwareCollection(DeserializationStream stream)
        {
            var invalidSerials = stream.ReadNullableArray(ReadAutoUpdateFirmwareDto);
            return new TerminalAutoUpdateFirmwareCollection
            {
                TerminalAutoUpdateFirmwareDtos = invalidSerials
            };
        }

        /// <summary>
        /// Reads one Int32 terminal id, then one byte cast to OptionMode, in that order.
        /// </summary>
        private TerminalAutoUpdateFirmwareDto ReadAutoUpdateFirmwareDto(DeserializationStream stream)
        {
            return new TerminalAutoUpdateFirmwareDto
            {
                TerminalId = stream.ReadInt32(),
                AutoUpdateFirmwareMode = (OptionMode) stream.ReadByte()
            };
        }
    }
}
