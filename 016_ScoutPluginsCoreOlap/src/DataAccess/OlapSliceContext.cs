using System;
using JetBrains.Annotations;

namespace Scout.Plugins.Core.Olap.DataAccess
{
	/// <summary>
	/// Slice context
	/// </summary>
	public class OlapSliceContext
	{
		/// <summary>
		/// Plugin unit id to authorize of the caller
		/// </summary>
		public readonly Guid? ExtensionId;

		/// <summary>
		/// Instantiates new <see cref="OlapSliceContext"/>
		/// </summary>
		/// <param name="extensionId">Plugin unit id of the caller</param>
		public OlapSliceContext([CanBeNull] Guid? extensionId)
		{
			// Null means the caller has no unit id.
			ExtensionId = extensionId;
		}
	}
}
