/*
 * Wraps an array of accident records as an IStatistics result; the parameterless constructor
 * leaves Accidents null, which the writer serializes as empty.
 */
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public class AccidentsStatistics : IStatistics
	{
		#region Constructors and Destructors

		public AccidentsStatistics()
		{
		}

		public AccidentsStatistics(AccidentStatistics[] statistics)
		{
			Accidents = statistics;
		}

		#endregion

		#region Public Properties

		public AccidentStatistics[] Accidents { get; set; }

		#endregion
	}
}
