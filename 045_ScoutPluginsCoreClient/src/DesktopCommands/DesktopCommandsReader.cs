using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DesktopCommands;

namespace Scout.Plugins.Core.Client.DesktopCommands
{
	/// <summary>
	/// Reads the version-1 format that DesktopCommandsWriter produces.
	/// </summary>
	public class DesktopCommandsReader :
		ICustomReader<DesktopCommandsRequest>,
		ICustomReader<DesktopCommandsResponse>
	{
		DesktopCommandsRequest ICustomReader<DesktopCommandsRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadDesktopCommandsRequest);
		}

		DesktopCommandsResponse ICustomReader<DesktopCommandsResponse>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClassWithVersion(ReadDesktopCommandsResponse);
		}

		private DesktopCommandsRequest ReadDesktopCommandsRequest(DeserializationStream stream, byte version)
		{
			if (version == 1)
				return new DesktopCommandsRequest { MinTimeUtc = stream.ReadNullable(stream.ReadDateTime) };

			throw new SerializationException(string.Format("version={0}", version));
		}

		private DesktopCommandsResponse ReadDesktopCommandsResponse(DeserializationStream stream, byte version)
		{
			if (version == 1)
			{
				var isOk = stream.ReadBoolean();
				var commands = stream.ReadNullableCollection(ReadDesktopCommand);
				return new DesktopCommandsResponse { IsOk = isOk, Commands = commands };
			}

			throw new SerializationException(string.Format("version={0}", version));
		}

		private DesktopCommandDto ReadDesktopCommand(DeserializationStream stream)
		{
			return new DesktopCommandDto
			{
				Id = stream.ReadGuid(),
				CommandType = (DesktopCommandType)stream.ReadByte(),
				TargetClients = stream.ReadArray(() => (ClientApplicationType)stream.ReadByte()),
				BeginTimeUtc = stream.ReadDateTime()
			};
		}
	}
}
