/*
 * Reads a BasingScopeCollection with three levels of nullability, matching
 * BasingScopeCollectionWriter: the collection, its array and each element each go through
 * ReadNullableClass. Read handles the outer marker and ReadMethod handles the array. Each element
 * is an Int32 scope ID followed by a string name. A null array or null element comes back as null,
 * and the collection wraps the array as read.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Autopark.Data;

namespace Scout.Plugins.Core.Autopark.Serialization
{
	public class BasingScopeCollectionReader : ICustomReader<BasingScopeCollection>
	{
		public BasingScopeCollection Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadMethod);
		}

		public BasingScopeCollection ReadMethod(DeserializationStream stream)
		{
			var basingScopes = stream.ReadNullableClass(ReadBasingScopes);
			var basingScopecollection = new BasingScopeCollection(basingScopes);

			return basingScopecollection;
		}

		private BasingScope[] ReadBasingScopes(DeserializationStream stream)
		{
			return stream.ReadArray(WriteNullableBasingScopeMethod);
		}

		private BasingScope WriteNullableBasingScopeMethod(DeserializationStream stream)
		{
			return stream.ReadNullableClass(WriteBasingScopeMethod);
		}

		private BasingScope WriteBasingScopeMethod(DeserializationStream stream)
		{
			var scopeId = stream.ReadInt32();
			var scopeName = stream.ReadString();
			var basingScope = new BasingScope(scopeId, scopeName);

			return basingScope;
		}
	}
}
