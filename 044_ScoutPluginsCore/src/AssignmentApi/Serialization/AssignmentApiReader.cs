/*
 * Turns assignment-service requests and responses into objects, read from a DeserializationStream.
 * Each Read forwards to a private dispatcher. The dispatcher reads a one-byte version and calls
 * the matching V1 method only when that byte is 1; any other value returns null. V1 methods read
 * their fields in a fixed order. Nested items (gateways, ports, licenses) go through their own
 * versioned dispatchers, so each element in a collection carries its own version byte, while plain
 * id lists do not. The class keeps no state, so one instance can serve every message type.
 */
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.AssignmentApi.Serialization
{
	/// <summary>
	/// Поддержка кастомной десериализации запросов и ответов к/от сервиса назначений.
	/// </summary>
	public class AssignmentApiReader 
		: ICustomReader<GatewaysInfoResponse>
		, ICustomReader<TerminalLicensesResponse>
		, ICustomReader<ExtensionLicensesRequest>
		, ICustomReader<ExtensionLicensesResponse>
		, ICustomReader<AssignmentOperationResponse>
		, ICustomReader<AssignTerminalsOnGatewayPortRequest>
		, ICustomReader<AssignUnitsOnExtensionLicenseRequest>
		, ICustomReader<AssignTerminalsOnTerminalLicenseRequest>
		, ICustomReader<UnassignTerminalsFromTerminalLicenseRequest>
		, ICustomReader<UnassignTerminalsFromGatewayPortRequest>
		, ICustomReader<UnassignUnitsFromExtensionLicenseRequest>
	{
		#region ICustomReader

		/// <summary>
		/// The class implements ICustomReader several times with different type arguments, and
		/// these Read methods differ only by return type. That is why they are explicit
		/// implementations, reachable only through a reference typed as the matching interface.
		/// </summary>
		GatewaysInfoResponse ICustomReader<GatewaysInfoResponse>.Read(DeserializationStream stream)
		{
			return ReadGatewaysInfoResponse(stream);
		}

		TerminalLicensesResponse ICustomReader<TerminalLicensesResponse>.Read(DeserializationStream stream)
		{
			return ReadTerminalLicensesResponse(stream);
		}

		ExtensionLicensesRequest ICustomReader<ExtensionLicensesRequest>.Read(DeserializationStream stream)
		{
			return ReadExtensionLicensesRequest(stream);
		}

		ExtensionLicensesResponse ICustomReader<ExtensionLicensesResponse>.Read(DeserializationStream stream)
		{
			return ReadExtensionLicensesResponse(stream);
		}

		AssignmentOperationResponse ICustomReader<AssignmentOperationResponse>.Read(DeserializationStream stream)
		{
			return ReadAssignmentOperationResponse(stream);
		}

		AssignTerminalsOnGatewayPortRequest ICustomReader<AssignTerminalsOnGatewayPortRequest>.Read(DeserializationStream stream)
		{
			return ReadAssignTerminalsOnGatewayPortRequest(stream);
		}

		UnassignTerminalsFromGatewayPortRequest ICustomReader<UnassignTerminalsFromGatewayPortRequest>.Read(DeserializationStream stream)
		{
			return ReadUnassignTerminalsFromGatewayPortRequest(stream);
		}

		AssignUnitsOnExtensionLicenseRequest ICustomReader<AssignUnitsOnExtensionLicenseRequest>.Read(DeserializationStream stream)
		{
			// The dispatcher called here reads and returns an
			// AssignUnitsOnExtensionLicenseRequest.
			return ReadAssignUnitsOnUnitLicenseRequest(stream);
		}

		UnassignUnitsFromExtensionLicenseRequest ICustomReader<UnassignUnitsFromExtensionLicenseRequest>.Read(DeserializationStream stream)
		{
			return ReadUnassignUnitsOnExtensionLicenseRequest(stream);
		}

		AssignTerminalsOnTerminalLicenseRequest ICustomReader<AssignTerminalsOnTerminalLicenseRequest>.Read(DeserializationStream stream)
		{
			return ReadAssignUnitsOnTerminalLicenseRequest(stream);
		}

		/// <summary>
		/// Unlike the others, this Read is public and implicit. It satisfies
		/// ICustomReader&lt;UnassignTerminalsFromTerminalLicenseRequest&gt; and is the only Read
		/// callable directly on an AssignmentApiReader reference.
		/// </summary>
		public UnassignTerminalsFromTerminalLicenseRequest Read(DeserializationStream stream)
		{
			return ReadUnassignTerminalsFromTerminalLicenseRequest(stream);
		}

		#endregion


		#region Read

		private GatewaysInfoResponse ReadGatewaysInfoResponse(DeserializationStream stream)
		{
			// The version byte is consumed before the body. When it is not 1, null comes back and
			// the body bytes of this item stay unread in the stream.
			var version = stream.ReadByte();
			return version == 1 ? ReadGatewaysInfoResponseV1(stream) : null;
		}

		/// <summary>
		/// Passed to ReadCollection as the element reader, so it runs once per gateway, and each
		/// gateway starts with its own version byte.
		/// </summary>
		private GatewayInfo ReadGatewayInfo(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadGatewayInfoV1(stream) : null;
		}

		/// <summary>
		/// Called per port from ReadGatewayInfoV1. A port with an unknown version gives null for
		/// that element only.
		/// </summary>
		private PortInfo ReadPortInfo(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadPortInfoV1(stream) : null;
		}

		private TerminalLicensesResponse ReadTerminalLicensesResponse(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadTerminalLicensesResponseV1(stream) : null;
		}

		private TerminalLicenseInfo ReadTerminalLicenseInfo(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadTerminalLicenseInfoV1(stream) : null;
		}

		private ExtensionLicensesRequest ReadExtensionLicensesRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadExtensionLicensesRequestV1(stream) : null;
		}

		/// <summary>
		/// Element reader for ExtensionLicensesResponse. It builds ExtensionLicenseInfo records,
		/// each preceded by its own version byte.
		/// </summary>
		private ExtensionLicenseInfo ReadUnitLicenseInfo(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadExtensionLiceneInfoV1(stream) : null;
		}

		private ExtensionLicensesResponse ReadExtensionLicensesResponse(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadExtensionLicenseResponseV1(stream) : null;
		}

		private AssignmentOperationResponse ReadAssignmentOperationResponse(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadAssignmentOperationResponseV1(stream) : null;
		}

		private AssignTerminalsOnGatewayPortRequest ReadAssignTerminalsOnGatewayPortRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadAssignTerminalsOnGatewayPortRequestV1(stream) : null;
		}

		private UnassignTerminalsFromGatewayPortRequest ReadUnassignTerminalsFromGatewayPortRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadUnassignTerminalsFromGatewayPortRequestV1(stream) : null;
		}

		private AssignUnitsOnExtensionLicenseRequest ReadAssignUnitsOnUnitLicenseRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadAssignUnitsOnExtensionLicenseRequestV1(stream) : null;
		}

		private AssignTerminalsOnTerminalLicenseRequest ReadAssignUnitsOnTerminalLicenseRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadAssignTerminalsOnTerminalLicenseRequestV1(stream) : null;
		}

		private UnassignUnitsFromExtensionLicenseRequest ReadUnassignUnitsOnExtensionLicenseRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadUnassignUnitsFromExtensionLicenseRequestV1(stream) : null;
		}

		private UnassignTerminalsFromTerminalLicenseRequest ReadUnassignTerminalsFromTerminalLicenseRequest(DeserializationStream stream)
		{
			var version = stream.ReadByte();
			return version == 1 ? ReadUnassignTerminalsFromTerminalLicenseRequestV1(stream) : null;
		}

		/// <summary>
		/// The V1 body is just the gateway collection; all field parsing happens in the nested
		/// gateway and port readers.
		/// </summary>
		private GatewaysInfoResponse ReadGatewaysInfoResponseV1(DeserializationStream stream)
		{
			var gateways = stream.ReadCollection(ReadGatewayInfo);

			return new GatewaysInfoResponse {Gateways = gateways};
		}

		/// <summary>
		/// Wire order is an Int32 id, a string name, then the port collection; reading them in
		/// another order would misalign every later field.
		/// </summary>
		private GatewayInfo ReadGatewayInfoV1(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			var name = stream.ReadString();
			var ports = stream.ReadCollection(ReadPortInfo);

			return new GatewayInfo {GatewayId = gatewayId, Name = name, Ports = ports};
		}

		private PortInfo ReadPortInfoV1(DeserializationStream stream)
		{
			var id = stream.ReadInt32();
			var name = stream.ReadString();

			return new PortInfo {PortId = id, Name = name};
		}

		/// <summary>
		/// The V1 body is only the license collection, read element by element through the
		/// versioned ReadTerminalLicenseInfo.
		/// </summary>
		private TerminalLicensesResponse ReadTerminalLicensesResponseV1(DeserializationStream stream)
		{
			var licenses = stream.ReadCollection(ReadTerminalLicenseInfo);

			return new TerminalLicensesResponse {Licenses = licenses};
		}
		
		/// <summary>
		/// Layout is a Guid binding id followed by a string name, the same layout
		/// ReadExtensionLiceneInfoV1 uses.
		/// </summary>
		private TerminalLicenseInfo ReadTerminalLicenseInfoV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var name = stream.ReadString();

			return new TerminalLicenseInfo {BindingId = bindingId, Name = name};
		}

		/// <summary>
		/// The whole V1 body is a single Int32 gateway id passed to the constructor.
		/// </summary>
		private ExtensionLicensesRequest ReadExtensionLicensesRequestV1(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			return new ExtensionLicensesRequest(gatewayId);
		}

		/// <summary>
		/// Same shape as the terminal license response, but elements go through
		/// ReadUnitLicenseInfo.
		/// </summary>
		private ExtensionLicensesResponse ReadExtensionLicenseResponseV1(DeserializationStream stream)
		{
			var licenses = stream.ReadCollection(ReadUnitLicenseInfo);

			return new ExtensionLicensesResponse {Licenses = licenses};
		}

		private ExtensionLicenseInfo ReadExtensionLiceneInfoV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var name = stream.ReadString();

			return new ExtensionLicenseInfo {BindingId = bindingId, Name = name};
		}

		/// <summary>
		/// A Boolean success flag precedes the string message; both go to the constructor as read.
		/// </summary>
		private AssignmentOperationResponse ReadAssignmentOperationResponseV1(DeserializationStream stream)
		{
			var isSuccess = stream.ReadBoolean();
			var message = stream.ReadString();

			return new AssignmentOperationResponse(isSuccess, message);
		}

		/// <summary>
		/// Two Int32 ids, then a collection whose elements are read with stream.ReadInt32 directly,
		/// so terminal ids carry no per-element version byte. Example: gateway 5, port 2, terminals
		/// [10, 11] are read as 5, 2, then the collection holding 10 and 11.
		/// </summary>
		private AssignTerminalsOnGatewayPortRequest ReadAssignTerminalsOnGatewayPortRequestV1(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			var gatewayPortId = stream.ReadInt32();
			var terminalIds = stream.ReadCollection(stream.ReadInt32);

			return new AssignTerminalsOnGatewayPortRequest {GatewayId = gatewayId, GatewayPortId = gatewayPortId, TerminalIds = terminalIds};
		}

		/// <summary>
		/// The body layout is identical to the assign request. Which object comes out depends only
		/// on which reader the caller requests, not on anything in the data.
		/// </summary>
		private UnassignTerminalsFromGatewayPortRequest ReadUnassignTerminalsFromGatewayPortRequestV1(DeserializationStream stream)
		{
			var gatewayId = stream.ReadInt32();
			var gatewayPortId = stream.ReadInt32();
			var terminalIds = stream.ReadCollection(stream.ReadInt32);

			return new UnassignTerminalsFromGatewayPortRequest {GatewayId = gatewayId, GatewayPortId = gatewayPortId, TerminalIds = terminalIds};
		}

		/// <summary>
		/// A Guid binding id, then an Int32 collection. The local terminalIds is stored as UnitIds.
		/// </summary>
		private AssignUnitsOnExtensionLicenseRequest ReadAssignUnitsOnExtensionLicenseRequestV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var terminalIds = stream.ReadCollection(stream.ReadInt32);

			return new AssignUnitsOnExtensionLicenseRequest {BindingId = bindingId, UnitIds = terminalIds};
		}

		/// <summary>
		/// Same layout as the assign-units request; only the produced type differs.
		/// </summary>
		private UnassignUnitsFromExtensionLicenseRequest ReadUnassignUnitsFromExtensionLicenseRequestV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var terminalIds = stream.ReadCollection(stream.ReadInt32);

			return new UnassignUnitsFromExtensionLicenseRequest {BindingId = bindingId, UnitIds = terminalIds};
		}

		/// <summary>
		/// Elements are DeviceId values read by stream.ReadDeviceId, unlike the plain Int32 ids of
		/// the gateway-port and extension-license requests. The explicit type argument fixes the
		/// element type of ReadCollection.
		/// </summary>
		private AssignTerminalsOnTerminalLicenseRequest ReadAssignTerminalsOnTerminalLicenseRequestV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var terminalIds = stream.ReadCollection<DeviceId>(stream.ReadDeviceId);

			return new AssignTerminalsOnTerminalLicenseRequest { BindingId = bindingId, TerminalIds = terminalIds };
		}

		/// <summary>
		/// Same layout as the assign-terminals-on-license request: a Guid binding id, then a
		/// DeviceId collection.
		/// </summary>
		private UnassignTerminalsFromTerminalLicenseRequest ReadUnassignTerminalsFromTerminalLicenseRequestV1(DeserializationStream stream)
		{
			var bindingId = stream.ReadGuid();
			var terminalIds = stream.ReadCollection<DeviceId>(stream.ReadDeviceId);

			return new UnassignTerminalsFromTerminalLicenseRequest { BindingId = bindingId, TerminalIds = terminalIds };
		}

		#endregion
	}
}
