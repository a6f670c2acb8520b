/*
 * Data contract wrapping a BasingScope array, which is stored exactly as given, including null.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Autopark.Data
{
	[DataContract]
	public class BasingScopeCollection
	{
		public BasingScopeCollection(BasingScope[] basingScopes)
		{
			BasingScopes = basingScopes;
		}

		[DataMember]
		public BasingScope[] BasingScopes { get; set; }
	}
}
