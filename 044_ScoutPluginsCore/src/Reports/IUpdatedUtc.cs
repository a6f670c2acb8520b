/*
 * Exposes an optional UTC time of the last update.
 */
using System;

namespace Scout.Plugins.Core.Reports
{
	public interface IUpdatedUtc
	{
		System.DateTime? UpdatedTimestampUtc { get; }
	}
}
