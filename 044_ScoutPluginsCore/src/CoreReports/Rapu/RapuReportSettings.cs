namespace Scout.Plugins.Core.CoreReports.Rapu
{
	using System;
	using System.Runtime.Serialization;
	using Properties;
	using Infrastructure;
	using Reports.Settings;

	/// <summary>
	/// Класс параметров отчета Автопарка.
	/// </summary>
	[DataContract]
	[Serializable]
	public class RapuReportSettings : IReportSettings
	{
		/// <summary>
		/// Gets or sets the shift begin time.
		/// </summary>
		[DataMember]
		public TimeSpan ShiftBeginTime { get; set; }

		/// <summary>
		/// Gets or sets the shift end time.
		/// </summary>
		[DataMember]
		public TimeSpan ShiftEndTime { get; set; }

		/// <summary>
		/// The default shift runs from 07:00 to 20:00, which is 13 hours.
		/// </summary>
		public RapuReportSettings()
		{
			this.ShiftBeginTime = new TimeSpan(7, 0, 0);
			this.ShiftEndTime = new TimeSpan(20, 0, 0);
		}

		/// <summary>
		/// The clone is a separate object, so a change to the copy does not reach the original
		/// settings.
		/// </summary>
		public IReportSettings Clone()
		{
			RapuReportSettings clone = new RapuReportSettings();
			clone.ShiftBeginTime = this.ShiftBeginTime;
			clone.ShiftEndTime = this.ShiftEndTime;

			return clone;
		}
	}
}
