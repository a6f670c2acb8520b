namespace Scout.Plugins.Core.CoreReports.Rfd.Serialization
{
	using Reports.Serialization;
	using Reports.Settings;
	using Infrastructure.Serialization;

	/// <summary>
	///     Rfd report serializer
	/// </summary>
	public class RfdReportSerializer : IReportSerializer
	{
		/// <summary>
		/// One reader and one writer serve both the report and its settings, so each getter below
		/// returns one of these two shared instances.
		/// </summary>
		private readonly RfdReportReader _reader = new RfdReportReader();
		private readonly RfdReportWriter _writer = new RfdReportWriter();

		/// <summary>
		///     Gets report reader.
		/// </summary>
		public ICustomReader<Reports.IReport> GetReportReader()
		{
			return _reader;
		}

		/// <summary>
		///     Gets report writer.
		/// </summary>
		public ICustomWriter<Reports.IReport> GetReportWriter()
		{
			return _writer;
		}

		/// <summary>
		///     Gets settings writer.
		/// </summary>
		public ICustomWriter<IReportSettings> GetSettingsWriter()
		{
			// The same writer object handles settings because it implements both the report and
			// the settings writer interfaces.
			return _writer;
		}

		/// <summary>
		///     Gets settings reader.
		/// </summary>
		public ICustomReader<IReportSettings> GetSettingsReader()
		{
			return _reader;
		}
	}
}
