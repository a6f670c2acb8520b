/*
 * Data-contract pairing of an integer unit id with its charts; a zero id or null charts are left
 * out when serialized.
 */
using System.Runtime.Serialization;
using Scout.Plugins.Core.Charts;

namespace Scout.Plugins.Core.CoreReports.Rff
{
	[DataContract]
	public class RffReportUnitChartCollection
	{
		[DataMember(EmitDefaultValue = false)]
		public int UnitId { get; set; }

		[DataMember(EmitDefaultValue = false)]
		public ChartInfo[] Charts { get; set; }
	}
}
