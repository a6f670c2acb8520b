/*
 * Data contract pairing a scope ID with its name; both are serialized members, and the constructor
 * sets them together.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Autopark.Data
{
	[DataContract]
	public class BasingScope
	{
		public BasingScope(int scopeId, string scopeName)
		{
			ScopeId = scopeId;
			ScopeName = scopeName;
		}

		[DataMember]
		public int ScopeId
		{
			get;
			set;
		}

		[DataMember]
		public string ScopeName
		{
			get;
			set;
		}
	}
}
