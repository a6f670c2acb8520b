/*
 * Reads a Basing in the binary format that BasingCustomDataWriter produces, with the outer null
 * marker handled by ReadNullableClass. ReadBasing first reads an Int32 version and accepts only
 * version 1. Any other number throws SerializationException.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Autopark.Data;
using Scout.Plugins.Core.DomainObjectCustomData;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Autopark.Serialization
{
	public class BasingCustomDataReader : ICustomReader<ICustomData>
	{
		private static Basing ReadBasing(DeserializationStream stream)
		{
			var serializationVersion = stream.ReadInt32();

			if (serializationVersion == 1)
			{
				// Fields are read in the writer's order: ID, basing scope ID, owner scope ID,
				// department ID, contact, owner scope name, basing scope name. Changing the order
				// on only one side misaligns every field after the change.
				var basingId = stream.ReadInt32();
				var basingScopeId = stream.ReadNullable<int>(stream.ReadInt32);
				var ownerScopeId = stream.ReadNullable<int>(stream.ReadInt32);
				var departmentId = stream.ReadNullable<int>(stream.ReadInt32);
				var contact = stream.ReadString();
				var ownerScopeName = stream.ReadString();
				var basingScopeName = stream.ReadString();

				// An object initializer is used because the stream order differs from the
				// parameter order of the five-argument constructor.
				return new Basing
				{
					BasingId = basingId,
					BasingScopeId = basingScopeId,
					OwnerScopeId = ownerScopeId,
					DepartmentId = departmentId,
					Contact = contact,
					OwnerScopeName = ownerScopeName,
					BasingScopeName = basingScopeName
				};
			}

			throw new SerializationException("Неизвестная версия кастомных данных базирования");
		}

		public ICustomData Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass<Basing>(ReadBasing);
		}
	}
}
