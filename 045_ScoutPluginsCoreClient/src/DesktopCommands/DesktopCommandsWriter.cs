using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DesktopCommands;

namespace Scout.Plugins.Core.Client.DesktopCommands
{
	/// <summary>
	/// Writes the desktop commands messages as version 1; DesktopCommandsReader reads the fields in
	/// the same order.
	/// </summary>
	public class DesktopCommandsWriter :
		ICustomWriter<DesktopCommandsRequest>,
		ICustomWriter<DesktopCommandsResponse>
	{
		public void Write(SerializationStream stream, DesktopCommandsRequest data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteDesktopCommandsRequest);
		}

		public void Write(SerializationStream stream, DesktopCommandsResponse data)
		{
			stream.WriteNullableClassWithVersion(data, 1, WriteDesktopCommandsResponse);
		}

		private void WriteDesktopCommandsRequest(SerializationStream stream, DesktopCommandsRequest dto)
		{
			stream.WriteNullable(dto.MinTimeUtc, stream.Write);
		}

		private void WriteDesktopCommandsResponse(SerializationStream stream, DesktopCommandsResponse dto)
		{
			stream.Write(dto.IsOk);
			stream.WriteNullableCollection(dto.Commands, WriteDesktopCommand);
		}

		private void WriteDesktopCommand(SerializationStream stream, DesktopCommandDto dto)
		{
			stream.Write(dto.Id);
			stream.Write((byte)dto.CommandType);
			stream.WriteArray(dto.TargetClients, (ClientApplicationType client) => stream.Write((byte)client));
			stream.Write(dto.BeginTimeUtc);
		}
	}
}
