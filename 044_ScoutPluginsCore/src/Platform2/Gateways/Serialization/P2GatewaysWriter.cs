/*
 * Serializes platform gateway data for the custom serializer: single gateway info in two layouts,
 * collections of each layout, and gateway update requests. Each public Write wraps its object in
 * WriteNullableClass. A private method then writes the fields in a fixed order, and that order is
 * the wire layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Platform2;

namespace Scout.Plugins.Core.Platform2.Gateways.Serialization
{
	public sealed class P2GatewaysWriter : ICustomWriter<P2GatewayInfoCollection>, ICustomWriter<P2GatewayInfo>, ICustomWriter<P2GatewayInfoCollectionV2>,
		ICustomWriter<P2GatewayInfoV2>, ICustomWriter<P2GatewayUpdateRequest>
	{
		public void Write(SerializationStream stream, P2GatewayInfoCollection data)
		{
			stream.WriteNullableClass(data, WriteGatewayInfoCollection);
		}

		private static void WriteGatewayInfoCollection(SerializationStream stream, P2GatewayInfoCollection data)
		{
			// Each collection item is written by the private field writer, not by the public Write
			// overload.
			stream.WriteNullableCollection(data.Gateways, WriteGatewayInfo);
		}

		private static void WriteGatewayInfo(SerializationStream stream, P2GatewayInfo data)
		{
			// Nine fields are written in this order, and a reader must take them back in the same
			// order and with the same types.
			stream.Write(data.GatewayId);
			stream.Write(data.GatewayName);
			stream.Write(data.GatewayDescription);
			stream.Write(data.IsStarted);
			stream.Write(data.ActiveTerminals);
			stream.Write(data.TotalTerminals);
			stream.Write(data.LastUpdateTime);
			stream.Write(data.MemoryUsed);
			stream.Write(data.StartTime);
		}

		public void Write(SerializationStream stream, P2GatewayInfo data)
		{
			stream.WriteNullableClass(data, WriteGatewayInfo);
		}

		public void Write(SerializationStream stream, P2GatewayInfoCollectionV2 data)
		{
			stream.WriteNullableClass(data, WriteGatewayInfoCollectionV2);
		}

		private static void WriteGatewayInfoCollectionV2(SerializationStream stream, P2GatewayInfoCollectionV2 data)
		{
			stream.WriteNullableCollection(data.Gateways, WriteGatewayInfoV2);
		}

		private static void WriteGatewayInfoV2(SerializationStream stream, P2GatewayInfoV2 data)
		{
			// The V2 layout starts with the same nine fields as WriteGatewayInfo.
			stream.Write(data.GatewayId);
			stream.Write(data.GatewayName);
			stream.Write(data.GatewayDescription);
			stream.Write(data.IsStarted);
			stream.Write(data.ActiveTerminals);
			stream.Write(data.TotalTerminals);
			stream.Write(data.LastUpdateTime);
			stream.Write(data.MemoryUsed);
			stream.Write(data.StartTime);
			stream.Write(true); // For backward compatibility with older platform versions.
			stream.Write(true); // For backward compatibility with older platform versions.
			// With the two fixed true values before it, this flag is the twelfth value written.
			stream.Write(data.EnableAutoUpdateFirmware);
		}

		public void Write(SerializationStream stream, P2GatewayInfoV2 data)
		{
			stream.WriteNullableClass(data, WriteGatewayInfoV2);
		}

		public void Write(SerializationStream stream, P2GatewayUpdateRequest data)
		{
			stream.WriteNullableClass(data, WriteGatewayUpdateRequest);
		}

		private static void WriteGatewayUpdateRequest(SerializationStream stream, P2GatewayUpdateRequest data)
		{
			// An update request carries only the gateway id and the auto-update flag.
			stream.Write(data.GatewayId);
			stream.Write(data.EnableAutoUpdateFirmware);
		}
	}
}
