namespace Scout.Plugins.Core.Reports.CustomReports
{
	/// <summary>
	/// Unknown is zero, the default value.
	/// </summary>
	public enum ReportTargetErrorCode
	{
		Unknown,
		CustomError,
		NotFound,
		NotAccessed,
		NotLicensed,
		NotProcessed,
		ProcessingError,
		NoData,
		Timeout,
		Canceled,
		NoDataAccess,
		TransportError,
		DataOverflow,
		/// <summary>
		/// The user has no access to the target.
		/// </summary>
		AccessDenied
	}
}
