namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// Rates a pair of neighbouring points must beat to start or extend a candidate.
	/// </summary>
	internal sealed class IxvozoV5CandidateParameters
	{
		public IxvozoV5CandidateParameters(double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute)
		{
			MinFuelingVolumeLPerMinute = minFuelingVolumeLPerMinute;
			MinDefuelingVolumeLPerMinute = minDefuelingVolumeLPerMinute;
		}

		public double MinFuelingVolumeLPerMinute { get; private set; }

		public double MinDefuelingVolumeLPerMinute { get; private set; }
	}
}
