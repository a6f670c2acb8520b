using System.Collections.Generic;

namespace Scout.Plugins.Core.Olap.DataValidation
{
	/// <summary>
	/// Represents validation info of slice
	/// </summary>
	public class SliceValidationInfo
	{
		/// <summary>
		/// List of errors
		/// </summary>
		public IReadOnlyList<SliceValidationErrorInfo> Errors { get; set; }

		/// <summary>
		/// Instantiates new <see cref="SliceValidationInfo"/>
		/// </summary>
		/// <param name="errors">List of errors</param>
		public SliceValidationInfo(IReadOnlyList<SliceValidationErrorInfo> errors)
		{
			// The list is stored as given; null is not replaced.
			Errors = errors;
		}
	}
}
