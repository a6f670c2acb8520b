/*
 * Supplies the basing reader and writer as an ICustomDataSerializer pair and creates new instances
 * on each call. The two must keep the same version and field order.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;

namespace Scout.Plugins.Core.Autopark.Serialization
{
	public class BasingSerializer : ICustomDataSerializer
	{
		public ICustomReader<ICustomData> GetReader()
		{
			return new BasingCustomDataReader();
		}

		public ICustomWriter<ICustomData> GetWriter()
		{
			return new BasingCustomDataWriter();
		}
	}
}
