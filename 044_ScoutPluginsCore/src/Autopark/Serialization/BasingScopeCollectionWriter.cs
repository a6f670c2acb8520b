/*
 * Writes a BasingScopeCollection in the layout the reader expects: a null marker for the
 * collection and another for its array, then the array through WriteArray, and for each element a
 * null marker followed by ScopeId and ScopeName.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Autopark.Data;

namespace Scout.Plugins.Core.Autopark.Serialization
{
	public class BasingScopeCollectionWriter : ICustomWriter<BasingScopeCollection>
	{
		public void Write(SerializationStream stream, BasingScopeCollection data)
		{
			stream.WriteNullableClass(data, WriteMethod);
		}

		/// <summary>
		/// WriteMethod skips the outer WriteNullableClass wrapper, so it pairs with the reader's
		/// ReadMethod, while Write pairs with Read.
		/// </summary>
		public void WriteMethod(SerializationStream stream, BasingScopeCollection data)
		{
			stream.WriteNullableClass(data.BasingScopes, WriteBasingScopes);
		}


		private void WriteBasingScopes(SerializationStream stream, BasingScope[] basingScopes)
		{
			stream.WriteArray(basingScopes, WriteNullableBasingScopeMethod);
		}

		private void WriteNullableBasingScopeMethod(SerializationStream stream, BasingScope scope)
		{
			stream.WriteNullableClass(scope, WriteBasingScopeMethod);
		}

		private void WriteBasingScopeMethod(SerializationStream stream, BasingScope scope)
		{
			stream.Write(scope.ScopeId);
			stream.Write(scope.ScopeName);
		}
	}
}
