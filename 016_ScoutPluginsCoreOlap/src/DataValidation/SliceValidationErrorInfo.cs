using System;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.Olap.DataValidation
{
	/// <summary>
	/// Represents slice error
	/// </summary>
	public class SliceValidationErrorInfo
	{
		/// <summary>
		/// Timestamp
		/// </summary>
		[CanBeNull]
		public DateTime? Timestamp { get; private set; }

		/// <summary>
		/// Data name
		/// </summary>
		[CanBeNull]
		public string DataName { get; private set; }

		/// <summary>
		/// Data value
		/// </summary>
		[CanBeNull]
		public string DataValue { get; private set; }

		/// <summary>
		/// Error type
		/// </summary>
		public SliceValidationErrorType ErrorType { get; private set; }

		/// <summary>
		/// Min boubnd
		/// </summary>
		[CanBeNull]
		public string MinBound { get; private set; }

		/// <summary>
		/// Max bound
		/// </summary>
		[CanBeNull]
		public string MaxBound { get; private set; }

		/// <summary>
		/// Additional description
		/// </summary>
		[CanBeNull]
		public string Description { get; private set; }

		/// <summary>
		/// Instantiates new <see cref="SliceValidationErrorInfo"/>
		/// </summary>
		/// <param name="dataName">Data name</param>
		/// <param name="dataValue">Data value</param>
		/// <param name="errorType">Error type</param>
		/// <param name="minBound">Min bound</param>
		/// <param name="maxBound">Max bound</param>
		/// <param name="timestamp">Timestamp</param>
		/// <param name="description">Additional description</param>
		public SliceValidationErrorInfo(
			string dataName,
			string dataValue,
			SliceValidationErrorType errorType,
			string minBound = null,
			string maxBound = null,
			DateTime? timestamp = null,
			string description = null)
		{
			// Bounds and value are kept as strings so one type can describe errors for any value
			// type.
			DataName = dataName;
			DataValue = dataValue;
			ErrorType = errorType;
			Timestamp = timestamp;
			MinBound = minBound;
			MaxBound = maxBound;
			Description = description;
		}
	}
}
