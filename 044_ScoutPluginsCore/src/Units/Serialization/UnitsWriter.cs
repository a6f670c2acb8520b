/*
 * Serializes unit, terminal, scope and licensing transfer objects onto a SerializationStream, with
 * one public Write overload for each type the class registers as an ICustomWriter. Almost every
 * public overload passes the object to WriteNullableClass along with a private helper, and that
 * helper writes the object's members in a fixed order. Helpers call one another for nested objects
 * and arrays, so a nested type is written the same way wherever it appears. The order of Write
 * calls in each helper is the byte layout: adding, removing or reordering a member changes the
 * output for every caller. The class has no fields, so calls share no state.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Terminals;

namespace Scout.Plugins.Core.Units.Serialization
{
	/// <summary>
	/// Each ICustomWriter interface listed here needs a matching public Write overload. The
	/// overloads for the last few types in the list appear further down, next to the helpers they
	/// use.
	/// </summary>
	public class UnitsWriter :
			ICustomWriter<UnitDto>,
			ICustomWriter<UnitDtoCollection>,
			ICustomWriter<TerminalDto>,
			ICustomWriter<TerminalDtoCollection>,
			ICustomWriter<DeviceIdsCollection>,
			ICustomWriter<CreateTerminalsRequest>,
			ICustomWriter<CreateTerminalsRequestV2>,
			ICustomWriter<CreateTerminalsResponse>,
			ICustomWriter<UnitTypeDto>,
			ICustomWriter<UnitTypeDtoCollection>,
			ICustomWriter<ScopeUnitsDto>,
			ICustomWriter<ScopeUnitsDtoCollection>,
			ICustomWriter<ScopesUnitsCountCollectionDto>,
			ICustomWriter<UnitScopesPreviewDto>,
			ICustomWriter<UnitScopesPreviewDtoCollection>,
			ICustomWriter<UnitPreviewDto>,
			ICustomWriter<UnitPreviewDtoCollection>,
			ICustomWriter<UnitsCountInfo>,
			ICustomWriter<TerminalPreviewDto>,
			ICustomWriter<TerminalPreviewDtoCollection>,
			ICustomWriter<UnitsDevicesCollectionDto>,
			ICustomWriter<LicenseFiltrationTerminalsRequest>,
			ICustomWriter<LicenseFiltrationUnitsRequest>,
			ICustomWriter<TerminalConfigAccessCollection>,
			ICustomWriter<ScopeUnitIdsResponse>,
			ICustomWriter<TerminalAutoUpdateFirmwareCollection>
	{
		/// <summary>
		/// The helpers behind these overloads are the same ones used for nested members and array
		/// items, so a UnitDto has one layout whether it is written alone, in a UnitDtoCollection,
		/// or as a request template.
		/// </summary>
		public void Write(SerializationStream stream, UnitDto data)
		{
			stream.WriteNullableClass(data, WriteUnitDto);
		}

		public void Write(SerializationStream stream, UnitDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitCollectionDto);
		}

		public void Write(SerializationStream stream, TerminalDto data)
		{
			stream.WriteNullableClass(data, WriteTerminalDto);
		}

		public void Write(SerializationStream stream, TerminalDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteTerminalDtoCollection);
		}

		public void Write(SerializationStream stream, DeviceIdsCollection data)
		{
			stream.WriteNullableClass(data, WriteDeviceIdsCollection);
		}

		public void Write(SerializationStream stream, CreateTerminalsRequest data)
		{
			stream.WriteNullableClass(data, WriteCreateTerminalsRequest);
		}

		public void Write(SerializationStream stream, CreateTerminalsRequestV2 data)
		{
			stream.WriteNullableClass(data, WriteCreateTerminalsRequestV2);
		}

		public void Write(SerializationStream stream, CreateTerminalsResponse data)
		{
			stream.WriteNullableClass(data, WriteCreateTerminalsResponse);
		}

		public void Write(SerializationStream stream, UnitTypeDto data)
		{
			stream.WriteNullableClass(data, WriteUnitTypeDto);
		}

		public void Write(SerializationStream stream, UnitTypeDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitTypeDtoCollection);
		}

		/// <summary>
		/// ScopeUnitsDto is written by the helper named WriteScopePreviewDto, and its collection by
		/// WriteScopePreviewDtoCollection. The names differ from the types, but the parameter types
		/// match.
		/// </summary>
		public void Write(SerializationStream stream, ScopeUnitsDto data)
		{
			stream.WriteNullableClass(data, WriteScopePreviewDto);
		}

		public void Write(SerializationStream stream, ScopeUnitsDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteScopePreviewDtoCollection);
		}

		public void Write(SerializationStream stream, UnitScopesPreviewDto data)
		{
			stream.WriteNullableClass(data, WriteUnitScopesPreviewDto);
		}

		public void Write(SerializationStream stream, UnitScopesPreviewDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitScopesPreviewDtoCollection);
		}

		public void Write(SerializationStream stream, UnitPreviewDto data)
		{
			stream.WriteNullableClass(data, WriteUnitPreviewDto);
		}

		public void Write(SerializationStream stream, UnitPreviewDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUnitPreviewDtoCollection);
		}

		public void Write(SerializationStream stream, UnitsCountInfo data)
		{
			stream.WriteNullableClass(data, WriteUnitsCountInfo);
		}

		public void Write(SerializationStream stream, TerminalPreviewDto data)
		{
			stream.WriteNullableClass(data, WriteTerminalPreviewDto);
		}

		public void Write(SerializationStream stream, TerminalPreviewDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteTerminalPreviewDtoCollection);
		}

		public void Write(SerializationStream stream, LicenseFiltrationTerminalsRequest data)
		{
			stream.WriteNullableClass(data, WriteLicenseFiltrationTerminalsRequest);
		}

		public void Write(SerializationStream stream, LicenseFiltrationUnitsRequest data)
		{
			stream.WriteNullableClass(data, WriteLicenseFiltrationUnitsRequest);
		}

		private static void WriteLicenseFiltrationTerminalsRequest(SerializationStream stream, LicenseFiltrationTerminalsRequest data)
		{
			// BindingId comes first, then the filter enum cast down to a single byte.
			stream.Write(data.BindingId);
			stream.Write((byte)data.TerminalLicenseFilter);
		}

		private static void WriteLicenseFiltrationUnitsRequest(SerializationStream stream, LicenseFiltrationUnitsRequest data)
		{
			stream.Write(data.ScopeId);
			stream.Write((byte) data.UnitLicenseFilter);
			// ExtensionIds goes straight to WriteArray with no empty-array substitution, unlike
			// most arrays in this class. This step sits between the filter byte and
			// LicenseBindingId.
			stream.WriteArray(data.ExtensionIds, (str, item) => str.Write(item));
			stream.Write(data.LicenseBindingId);
		}

		private static void WriteTerminalPreviewDto(SerializationStream stream, TerminalPreviewDto data)
		{
			stream.Write(data.TerminalId);
			stream.Write(data.DeviceId);
			// A null ScopesId is written as an empty array, so the output is the same for null and
			// for no scopes.
			stream.WriteArray(data.ScopesId ?? new int[0], stream.Write);
		}

		private void WriteTerminalPreviewDtoCollection(SerializationStream stream, TerminalPreviewDtoCollection data)
		{
			// The `??` means WriteNullableArray always gets a non-null array here, so a null
			// TerminalPreviews is written as an empty array. The same pattern recurs in the other
			// collection helpers.
			stream.WriteNullableArray(data.TerminalPreviews ?? new TerminalPreviewDto[0], WriteTerminalPreviewDto);
		}

		private void WriteDeviceIdsCollection(SerializationStream stream, DeviceIdsCollection data)
		{
			// DeviceIds is passed through unchanged; there is no empty-array fallback here.
			stream.WriteArray(data.DeviceIds, stream.Write);
		}

		private static void WriteUnitsCountInfo(SerializationStream stream, UnitsCountInfo unitsCountInfo)
		{
			// Writes two arrays back to back, scope counts first and then position counts. For
			// example, with ScopeUnits null and two PositionUnits, this writes an empty array,
			// then two (PositionId, UnitsCount) pairs.
			stream.WriteArray(unitsCountInfo.ScopeUnits ?? new ScopeUnitsInfo[0], WriteScopeUnitsInfo);
			stream.WriteArray(unitsCountInfo.PositionUnits ?? new PositionUnitsInfo[0], WritePositionUnitsInfo);
		}

		private static void WriteScopeUnitsInfo(SerializationStream stream, ScopeUnitsInfo scopeUnitsInfo)
		{
			stream.Write(scopeUnitsInfo.ScopeId);
			stream.Write(scopeUnitsInfo.UnitsCount);
		}

		private static void WritePositionUnitsInfo(SerializationStream stream, PositionUnitsInfo positionUnitsInfo)
		{
			stream.Write(positionUnitsInfo.PositionId);
			stream.Write(positionUnitsInfo.UnitsCount);
		}

		private static void WriteUnitScopesPreviewDto(SerializationStream stream, UnitScopesPreviewDto unitScopesPreviewDto)
		{
			// UnitId, UnitName and StateNumber come first here, in the same order as in
			// WriteUnitPreviewDto. The two layouts then differ: this one ends with a scope id
			// array.
			stream.Write(unitScopesPreviewDto.UnitId);
			stream.Write(unitScopesPreviewDto.UnitName);
			stream.Write(unitScopesPreviewDto.StateNumber);
			stream.WriteArray(unitScopesPreviewDto.ScopesId ?? new int[0], stream.Write);
		}

		private static void WriteUnitPreviewDto(SerializationStream stream, UnitPreviewDto unitPreview)
		{
			stream.Write(unitPreview.UnitId);
			stream.Write(unitPreview.UnitName);
			stream.Write(unitPreview.StateNumber);
			stream.Write(unitPreview.Description);
			stream.Write(unitPreview.Owner);
			// The nested UnitType uses the same WriteUnitTypeDto as the top-level UnitTypeDto
			// overload, wrapped in WriteNullableClass because a preview may carry no type.
			stream.WriteNullableClass(unitPreview.UnitType, WriteUnitTypeDto);
		}

		private static void WriteUnitScopesPreviewDtoCollection(SerializationStream stream, UnitScopesPreviewDtoCollection data)
		{
			stream.WriteNullableArray(data.UnitPreviews ?? new UnitScopesPreviewDto[0], WriteUnitScopesPreviewDto);
		}


		private static void WriteUnitPreviewDtoCollection(SerializationStream stream, UnitPreviewDtoCollection data)
		{
			stream.WriteNullableArray(data.Units ?? new UnitPreviewDto[0], WriteUnitPreviewDto);
		}

		private static void WriteScopePreviewDto(SerializationStream stream, ScopeUnitsDto data)
		{
			stream.Write(data.ScopeId);
			stream.Write(data.Name);
			stream.WriteArray(data.UnitIds ?? new int[0], stream.Write);
		}

		private static void WriteScopePreviewDtoCollection(SerializationStream stream, ScopeUnitsDtoCollection data)
		{
			stream.WriteNullableArray(data.Scopes ?? new ScopeUnitsDto[0], WriteScopePreviewDto);
		}

		private void WriteUnitDto(SerializationStream stream, UnitDto data)
		{
			// This is the unit field order. The enum Role is cast to one byte, and the three
			// nested or nullable members come last.
			stream.Write(data.Brand);
			stream.Write((byte)data.Role);
			stream.Write(data.Color);
			stream.Write(data.Description);
			stream.Write(data.GarageNumber);
			stream.Write(data.Model);
			stream.Write(data.Name);
			stream.Write(data.Owner);
			stream.Write(data.Registration);
			stream.Write(data.StateNumber);
			stream.Write(data.UnitId);
			stream.Write(data.VinNumber);
			stream.Write(data.Year);
			stream.Write(data.CompanyId);
			stream.Write(data.OlsonId);
			stream.Write(data.Power);
			// The UnitType object and the separate nullable UnitTypeId are both written, each in
			// its own slot, so either can be present independently.
			stream.WriteNullableClass(data.UnitType, WriteUnitTypeDto);
			stream.WriteNullable(data.UnitTypeId, stream.Write);
			// The unit's terminal goes through WriteTerminalDtoWithoutUnit, which never writes a
			// unit. Without this, a terminal whose Unit points back to this unit would make
			// WriteUnitDto and WriteTerminalDto call each other without end.
			stream.WriteNullableClass(data.Terminal, WriteTerminalDtoWithoutUnit);
		}

		private void WriteUnitCollectionDto(SerializationStream stream, UnitDtoCollection data)
		{
			stream.WriteNullableArray(data.Units ?? new UnitDto[0], WriteUnitDto);
		}

		private void WriteTerminalDto(SerializationStream stream, TerminalDto data)
		{
			stream.Write(data.DeviceId);
			stream.Write(data.DeviceRevision);
			stream.Write(data.EnableLog);
			stream.Write(data.FirmwareVersion);
			stream.Write(data.Password);
			stream.Write(data.UsePassword);
			stream.Write((byte)data.Role);
			stream.Write(data.SimNumber);
			stream.Write(data.TerminalId);
			stream.Write(data.CompanyId);
			stream.WriteNullable(data.UnitId, stream.Write);
			// The nested unit goes through WriteUnitDto, whose own terminal is written without a
			// unit. A terminal is therefore written at most as terminal, unit, terminal.
			stream.WriteNullableClass(data.Unit, WriteUnitDto);
			// ConfiguratorAccessType is cast to a single byte and sits after the unit slot, so it
			// follows however many bytes the nested unit took.
			stream.Write((byte) data.ConfiguratorAccessType);
			stream.Write(data.EnableAutoUpdateFirmware);
		}

		private void WriteTerminalDtoWithoutUnit(SerializationStream stream, TerminalDto data)
		{
			// The local null stands in for data.Unit, so the unit slot is still written and the
			// layout matches WriteTerminalDto member for member. UnitId is still written, so the
			// link survives even though the unit body does not.
			UnitDto unit = null;
			stream.Write(data.DeviceId);
			stream.Write(data.DeviceRevision);
			stream.Write(data.EnableLog);
			stream.Write(data.FirmwareVersion);
			stream.Write(data.Password);
			stream.Write(data.UsePassword);
			stream.Write((byte)data.Role);
			stream.Write(data.SimNumber);
			stream.Write(data.TerminalId);
			stream.Write(data.CompanyId);
			stream.WriteNullable(data.UnitId, stream.Write);
			stream.WriteNullableClass(unit, WriteUnitDto);
			stream.Write((byte)data.ConfiguratorAccessType);
			stream.Write(data.EnableAutoUpdateFirmware);
		}

		private void WriteTerminalDtoCollection(SerializationStream stream, TerminalDtoCollection data)
		{
			stream.WriteNullableArray(data.Terminals ?? new TerminalDto[0], WriteTerminalDto);
		}

		private void WriteCreateTerminalsRequest(SerializationStream stream, CreateTerminalsRequest data)
		{
			// The template terminal is written in full, unit included, followed by the serials and
			// scope ids. For example, Serials null and ScopeIds {3, 7} give the template, an empty
			// array, an array holding 3 and 7, then the CreateUnits flag.
			stream.WriteNullableClass(data.TerminalTemplate, WriteTerminalDto);
			stream.WriteArray(data.Serials ?? new ulong[0], stream.Write);
			stream.WriteArray(data.ScopeIds ?? new int[0], stream.Write);
			stream.Write(data.CreateUnits);
		}

		private void WriteCreateTerminalsRequestV2(SerializationStream stream, CreateTerminalsRequestV2 data)
		{
			stream.WriteNullableClass(data.TerminalTemplate, WriteTerminalDto);
			// Unlike the first request, serials here are strings rather than ulong. A nullable
			// UnitTemplate is appended after CreateUnits, so the two requests have different
			// layouts.
			stream.WriteArray(data.Serials ?? new string[0], stream.Write);
			stream.WriteArray(data.ScopeIds ?? new int[0], stream.Write);
			stream.Write(data.CreateUnits);
			stream.WriteNullableClass(data.UnitTemplate, WriteUnitDto);
		}

		private static void WriteCreateTerminalsResponse(SerializationStream stream, CreateTerminalsResponse data)
		{
			// The two lists use WriteNullableCollection and WriteCollection, with no empty-list
			// substitution. Successes come first, then the serials that failed.
			stream.WriteNullableCollection(data.SuccessTerminals, WriteCreateTerminalsResponseItem);
			stream.WriteCollection(data.FailureTerminalsSerialIds, stream.Write);
		}

		private static void WriteCreateTerminalsResponseItem(SerializationStream stream, CreateTerminalsResponseItem item)
		{
			stream.Write(item.SerialId);
			stream.Write(item.TerminalId);
			// UnitId is nullable per item and written through WriteNullable, after the serial and
			// the terminal id.
			stream.WriteNullable(item.UnitId, stream.Write);
		}

		private static void WriteUnitTypeDto(SerializationStream stream, UnitTypeDto data)
		{
			stream.Write(data.UnitTypeId);
			stream.Write(data.Name);
			stream.Write(data.Description);
		}

		private static void WriteUnitTypeDtoCollection(SerializationStream stream, UnitTypeDtoCollection data)
		{
			stream.WriteNullableArray(data.UnitTypes ?? new UnitTypeDto[0], WriteUnitTypeDto);
		}

		public void Write(SerializationStream stream, UnitsDevicesCollectionDto data)
		{
			stream.WriteNullableClass(data, WriteUnitsDevicesCollectionDto);
		}

		private void WriteUnitsDevicesCollectionDto(SerializationStream stream, UnitsDevicesCollectionDto data)
		{
			// UnitsDevices is handed over as is, without the empty-array fallback used by the
			// older collections.
			stream.WriteNullableArray(data.UnitsDevices, WriteUnitDeviceDto);
		}

		private void WriteUnitDeviceDto(SerializationStream stream, UnitDeviceDto data)
		{
			stream.Write(data.UnitId);
			// DeviceId is nullable, so a unit with no device still gets its entry, with only the
			// device slot written through WriteNullable.
			stream.WriteNullable(data.DeviceId, stream.Write);
		}

		private void WriteTerminalConfigAccessDto(SerializationStream stream, TerminalConfigAccessDto data)
		{
			stream.Write(data.TerminalId);
			stream.Write((byte)data.ConfigAccessType);
		}

		public void Write(SerializationStream stream, TerminalConfigAccessCollection data)
		{
			stream.WriteNullableClass(data, WriteTerminalAccessConfigCollection);
		}

		private void WriteTerminalAccessConfigCollection(SerializationStream stream, TerminalConfigAccessCollection data)
		{
			stream.WriteNullableArray(data.TerminalConfigAccessDtos, WriteTerminalConfigAccessDto);
		}

		public void Write(SerializationStream stream, ScopesUnitsCountCollectionDto data)
		{
			// The inline callback reads Scopes from the outer data parameter rather than its own
			// dto argument. It writes the list with WriteNullableCollection and
			// WriteScopesUnitsCount.
			stream.WriteNullableClass(data, (serializationStream, dto) => serializationStream.WriteNullableCollection(data.Scopes, WriteScopesUnitsCount));
		}

		private void WriteScopesUnitsCount(SerializationStream stream, ScopesUnitsCountDto data)
		{
			stream.Write(data.ScopeId);
			stream.Write(data.ScopeName);
			// ParentId is nullable and sits between the name and the count, so a scope without a
			// parent keeps the same member order.
			stream.WriteNullable(data.ParentId, stream.Write);
			stream.Write(data.UnitsCount);
		}

		public void Write(SerializationStream stream, ScopeUnitIdsResponse data)
		{
			// This overload writes the members directly, with no WriteNullableClass around the
			// response. ErrorMessage comes before the ScopeUnits array.
			stream.Write(data.ErrorMessage);
			stream.WriteArray(data.ScopeUnits, WriteScopeUnitIds);
		}

		private void WriteScopeUnitIds(SerializationStream stream, ScopeUnitIds data)
		{
			stream.Write(data.ScopeId);
			stream.Write(data.ScopeName);
			// UnitIds is written with no empty-array substitution, after the scope's id and name.
			stream.WriteArray(data.UnitIds, stream.Write);
		}

		public void Write(SerializationStream stream, TerminalAutoUpdateFirmwareCollection data)
		{
			stream.WriteNullableClass(data, WriteTerminalAutoUpdateFirmwareCollection);
		}

		private void WriteTerminalAutoUpdateFirmwareCollection(SerializationStream stream,
			TerminalAutoUpdateFirmwareCollection data)
		{
			stream.WriteNullableArray(data.TerminalAutoUpdateFirmwareDtos, WriteTerminalAutoUpdateFirmwareDto);
		}

		private void WriteTerminalAutoUpdateFirmwareDto(SerializationStream stream,
			TerminalAutoUpdateFirmwareDto data)
		{
			stream.Write(data.TerminalId);
			// The update mode enum is written as a single byte after the terminal id.
			stream.Write((byte)data.AutoUpdateFirmwareMode);
		}

	}
}
