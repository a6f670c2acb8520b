using System.Collections.Generic;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.Olap.DataAccess
{
	/// <summary>
	/// Represents container of slices response
	/// </summary>
	public class OlapSliceResponse
	{
		/// <summary>
		/// Error code
		/// </summary>
		[CanBeNull]
		public OlapErrorCode? ErrorCode { get; private set; }

		/// <summary>
		/// Error text
		/// </summary>
		[CanBeNull]
		public string ErrorText { get; private set; }

		/// <summary>
		/// List of binary dimension containers
		/// </summary>
		[CanBeNull]
		public IReadOnlyList<BinaryDimensionContainer> Dimensions { get; private set; }

		/// <summary>
		/// Instantiates new <see cref="OlapSliceResponse"/>
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <param name="errorText">Error text</param>
		/// <param name="dimensions">List of dimensiosn</param>
		public OlapSliceResponse(
			[CanBeNull] OlapErrorCode? errorCode,
			[CanBeNull] string errorText,
			[CanBeNull] IReadOnlyList<BinaryDimensionContainer> dimensions)
		{
			// A response may carry an error, dimensions, both or neither; none is required.
			ErrorCode = errorCode;
			ErrorText = errorText;
			Dimensions = dimensions;
		}
	}
}
