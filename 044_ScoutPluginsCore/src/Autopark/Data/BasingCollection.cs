/*
 * Wraps a Basing array as a data contract, with Basings as its only serialized member.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Autopark.Data
{
	[DataContract]
	public class BasingCollection
	{
		public BasingCollection(Basing[] basings)
		{
			Basings = basings;
		}

		[DataMember]
		public Basing[] Basings { get; set; }
	}
}
