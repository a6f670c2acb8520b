namespace Scout.Explorer.Modules.Charts.Controller
{
	internal enum ChartsErrorCode
	{
		/// <summary>
		/// Value 0, so an unset or default ChartsErrorCode reads as Unknown, not as any specific
		/// failure.
		/// </summary>
		Unknown,
		/// <summary>
		/// Generation exceeded the maximum allowed time.
		/// </summary>
		Timeout,
		/// <summary>
		/// Charts license could not be validated.
		/// </summary>
		NotLicensed,
		/// <summary>
		/// An error occured during processing the report definition.
		/// </summary>
		ProcessingError,
		/// <summary>
		/// No data returned from the query.
		/// </summary>
		NoData
	}
}
