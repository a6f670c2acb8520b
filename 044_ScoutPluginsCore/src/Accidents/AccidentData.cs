/*
 * Plain value types holding one accident data block: its block number and an array of X, Y and Z
 * acceleration samples.
 */
using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Accidents
{
	public struct AccidentData
	{
		public UInt16 DataBlockNumber { get; set; }

		public AccidentAccelerationData[] Acceleration { get; set; }
	}

	public struct AccidentAccelerationData
	{
		public Int16 StateX { get; set; }

		public Int16 StateY { get; set; }

		public Int16 StateZ { get; set; }
	}
}
