/*
 * Value type holding one sample of three signed 16-bit states: X, Y and Z.
 */
namespace Scout.Plugins.Core.CoreStatistics.Sa
{
	public struct AccidentAccelerationStatistics
	{
		#region Public Properties

		public short StateX { get; set; }

		public short StateY { get; set; }

		public short StateZ { get; set; }

		#endregion
	}
}
