/*
 * Writes a Basing in the layout BasingCustomDataReader expects: Int32 version 1, the ID, three
 * nullable IDs, then the contact, owner scope name and basing scope name.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Autopark.Data;
using Scout.Plugins.Core.DomainObjectCustomData;

namespace Scout.Plugins.Core.Autopark.Serialization
{
	public class BasingCustomDataWriter : ICustomWriter<ICustomData>
	{
		private static void WriteBasing(SerializationStream stream, Basing basing)
		{
			stream.Write(1);
			stream.Write(basing.BasingId);
			stream.WriteNullable(basing.BasingScopeId, stream.Write);
			stream.WriteNullable(basing.OwnerScopeId, stream.Write);
			stream.WriteNullable(basing.DepartmentId, stream.Write);
			stream.Write(basing.Contact);
			stream.Write(basing.OwnerScopeName);
			stream.Write(basing.BasingScopeName);
		}

		public void Write(SerializationStream stream, ICustomData data)
		{
			// Data that is not a Basing becomes null through the as cast and is passed to
			// WriteNullableClass as null.
			stream.WriteNullableClass(data as Basing, WriteBasing);
		}
	}
}
