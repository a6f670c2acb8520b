/*
 * Encodes the assignment API's request and response objects into a SerializationStream as a flat
 * sequence of fields. Each public Write overload, one per ICustomWriter interface, hands off to a
 * private method that first writes a one-byte format version and then the object's fields in a
 * fixed order; nested lists go through WriteCollection with a per-element callback, so gateways,
 * ports and license entries each carry their own version byte too. Any reader of this format has
 * to consume the fields in exactly the same order. Request and response types are both covered, so
 * the same writer serves both directions.
 */
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.AssignmentApi.Serialization
{
	public class AssignmentApiWriter : ICustomWriter<GatewaysInfoResponse>,
		ICustomWriter<TerminalLicensesResponse>,
		ICustomWriter<ExtensionLicensesRequest>,
		ICustomWriter<ExtensionLicensesResponse>,
		ICustomWriter<AssignmentOperationResponse>,
		ICustomWriter<AssignTerminalsOnGatewayPortRequest>,
		ICustomWriter<AssignUnitsOnExtensionLicenseRequest>,
		ICustomWriter<AssignTerminalsOnTerminalLicenseRequest>,
		ICustomWriter<UnassignTerminalsFromTerminalLicenseRequest>,
		ICustomWriter<UnassignTerminalsFromGatewayPortRequest>,
		ICustomWriter<UnassignUnitsFromExtensionLicenseRequest>
	{
		#region Declarations

		/// <summary>
		/// Each record type has its own version byte, all currently 1, written as the first byte of
		/// that record.
		/// </summary>
		private const byte PortInfoVersion = 1;
		private const byte GatewaysInfoVersion = 1;
		private const byte ExtensionLiceneInfoVersion = 1;
		private const byte TerminalLicenseInfoVersion = 1;

		private const byte GatewaysInfoResponseVersion = 1;
		private const byte TerminalLicenseResponseVersion = 1;
		private const byte ExtensionLicenseRequestVersion = 1;
		private const byte ExtensionLicenseResponseVersion = 1;
		private const byte AssignmentOperationResponseVersion = 1;

		private const byte AssignTerminalsOnGatewayPortRequestVersion = 1;
		private const byte UnassignTerminalsFromGatewayPortRequestVersion = 1;

		private const byte AssignUnitsOnExtensionLicenseRequestVersion = 1;
		private const byte UnassignUnitsFromExtensionLicenseRequestVersion = 1;

        private const byte AssignTerminalsOnTerminalLicenseRequestVersion = 1;
        private const byte UnassignTerminalsFromTerminalLicenseRequestVersion = 1;

        #endregion Declarations

        #region Implementations

        /// <summary>
        /// These overloads only pick the private writer by static type; the byte layout lives in
        /// the private methods below.
        /// </summary>
        public void Write(SerializationStream stream, ExtensionLicensesRequest data)
		{
			this.WriteExtensionLicenseRequest(stream, data);
		}

		public void Write(SerializationStream stream, ExtensionLicensesResponse data)
		{
			this.WriteExtensionLicenseResponse(stream, data);
		}

		public void Write(SerializationStream stream, GatewaysInfoResponse data)
		{
			this.WriteGatewaysInfoResponse(stream, data);
		}

		public void Write(SerializationStream stream, TerminalLicensesResponse data)
		{
			this.WriteTerminalLicensesResponse(stream, data);
		}

		public void Write(SerializationStream stream, AssignmentOperationResponse data)
		{
			this.WriteAssignmentOperationResponse(stream, data);
		}

		public void Write(SerializationStream stream, AssignTerminalsOnGatewayPortRequest data)
		{
			this.WriteAssignTerminalsOnGatewayPortRequest(stream, data);
		}

		public void Write(SerializationStream stream, UnassignTerminalsFromGatewayPortRequest data)
		{
			this.WriteUnassignTerminalsFromGatewayPortRequest(stream, data);
		}

		public void Write(SerializationStream stream, AssignUnitsOnExtensionLicenseRequest data)
		{
			this.WriteAssignUnitsOnExtensionLicenseRequest(stream, data);
		}

		public void Write(SerializationStream stream, UnassignUnitsFromExtensionLicenseRequest data)
		{
			this.WriteUnassignUnitsFromExtensionLicenseRequest(stream, data);
		}

        public void Write(SerializationStream stream, AssignTerminalsOnTerminalLicenseRequest data)
        {
            this.WriteAssignTerminalsOnTerminalLicenseRequest(stream, data);
        }

        public void Write(SerializationStream stream, UnassignTerminalsFromTerminalLicenseRequest data)
        {
            this.WriteUnassignTerminalsFromTerminalLicenseRequest(stream, data);
        }

        #endregion Implementations

        #region private methods

        /// <summary>
        /// For a response with one gateway holding two ports, the stream gets: response version 1,
        /// then the gateway collection, inside it gateway version 1, id, name, then a collection of
        /// two ports, each written as version 1, id, name.
        /// </summary>
        private void WriteGatewaysInfoResponse(SerializationStream stream, GatewaysInfoResponse data)
		{
			stream.Write(GatewaysInfoResponseVersion);
			stream.WriteCollection(data.Gateways, this.WriteGatewayInfo);
		}

		/// <summary>
		/// Fields go out as version, id, name, ports; reordering them would make any reader that
		/// expects this order misread the stream.
		/// </summary>
		private void WriteGatewayInfo(SerializationStream stream, GatewayInfo data)
		{
			stream.Write(GatewaysInfoVersion);
			stream.Write(data.GatewayId);
			stream.Write(data.Name);
			stream.WriteCollection(data.Ports, this.WritePortInfo);
		}

		private void WritePortInfo(SerializationStream stream, PortInfo data)
		{
			stream.Write(PortInfoVersion);
			stream.Write(data.PortId);
			stream.Write(data.Name);
		}

		/// <summary>
		/// Same shape as the gateways response: a version byte followed by a collection of license
		/// entries.
		/// </summary>
		private void WriteTerminalLicensesResponse(SerializationStream stream, TerminalLicensesResponse data)
		{
			stream.Write(TerminalLicenseResponseVersion);
			stream.WriteCollection(data.Licenses, this.WriteTerminalLicenseInfo);
		}

		/// <summary>
		/// Terminal and extension license entries share the same layout of version, Guid binding id
		/// and name, but use separate version constants.
		/// </summary>
		private void WriteTerminalLicenseInfo(SerializationStream stream, TerminalLicenseInfo data)
		{
			stream.Write(TerminalLicenseInfoVersion);
			stream.Write(data.BindingId);
			stream.Write(data.Name);
		}

		private void WriteExtensionLicenseRequest(SerializationStream stream, ExtensionLicensesRequest data)
		{
			stream.Write(ExtensionLicenseRequestVersion);
			stream.Write(data.CompanyId);
		}

		private void WriteExtensionLicenseResponse(SerializationStream stream, ExtensionLicensesResponse data)
		{
			stream.Write(ExtensionLicenseResponseVersion);
			stream.WriteCollection(data.Licenses, this.WriteUnitLicenseInfo);
		}

		/// <summary>
		/// Encodes one entry of ExtensionLicensesResponse.Licenses.
		/// </summary>
		private void WriteUnitLicenseInfo(SerializationStream stream, ExtensionLicenseInfo data)
		{
			stream.Write(ExtensionLiceneInfoVersion);
			stream.Write(data.BindingId);
			stream.Write(data.Name);
		}

		/// <summary>
		/// Result is written before ErrorText, so a reader gets the success flag first.
		/// </summary>
		private void WriteAssignmentOperationResponse(SerializationStream stream, AssignmentOperationResponse data)
		{
			stream.Write(AssignmentOperationResponseVersion);
			stream.Write(data.Result);
			stream.Write(data.ErrorText);
		}

		private void WriteAssignTerminalsOnGatewayPortRequest(SerializationStream stream, AssignTerminalsOnGatewayPortRequest data)
		{
			stream.Write(AssignTerminalsOnGatewayPortRequestVersion);
			stream.Write(data.GatewayId);
			stream.Write(data.GatewayPortId);
			// Passing stream.Write as the callback writes each int id with the stream's own int
			// encoding.
			stream.WriteCollection(data.TerminalIds, stream.Write);
		}

		/// <summary>
		/// Same layout as the assign request: the two gateway-port requests differ only in which
		/// version constant leads them.
		/// </summary>
		private void WriteUnassignTerminalsFromGatewayPortRequest(SerializationStream stream, UnassignTerminalsFromGatewayPortRequest data)
		{
			stream.Write(UnassignTerminalsFromGatewayPortRequestVersion);
			stream.Write(data.GatewayId);
			stream.Write(data.GatewayPortId);
			stream.WriteCollection(data.TerminalIds, stream.Write);
		}

		/// <summary>
		/// The binding id comes before the unit ids; the unassign request below uses the identical
		/// layout.
		/// </summary>
		private void WriteAssignUnitsOnExtensionLicenseRequest(SerializationStream stream, AssignUnitsOnExtensionLicenseRequest data)
		{
			stream.Write(AssignUnitsOnExtensionLicenseRequestVersion);
			stream.Write(data.BindingId);
			stream.WriteCollection(data.UnitIds, stream.Write);
		}

		private void WriteUnassignUnitsFromExtensionLicenseRequest(SerializationStream stream, UnassignUnitsFromExtensionLicenseRequest data)
		{
			stream.Write(UnassignUnitsFromExtensionLicenseRequestVersion);
			stream.Write(data.BindingId);
			stream.WriteCollection(data.UnitIds, stream.Write);
		}

        private void WriteAssignTerminalsOnTerminalLicenseRequest(SerializationStream stream, AssignTerminalsOnTerminalLicenseRequest data)
        {
            stream.Write(AssignTerminalsOnTerminalLicenseRequestVersion);
            stream.Write(data.BindingId);
            // TerminalIds here are DeviceId values, so this relies on a SerializationStream.Write
            // overload taking DeviceId, unlike the int ids of the gateway-port requests.
            stream.WriteCollection(data.TerminalIds, stream.Write);
        }

        private void WriteUnassignTerminalsFromTerminalLicenseRequest(SerializationStream stream, UnassignTerminalsFromTerminalLicenseRequest data)
        {
            stream.Write(UnassignTerminalsFromTerminalLicenseRequestVersion);
            stream.Write(data.BindingId);
            stream.WriteCollection(data.TerminalIds, stream.Write);
        }

        #endregion private methods
    }
}
