/*
 * Immutable snapshot of a terminal's free-form properties, keyed by terminal id. ToView wraps it
 * for reading and ToEditor for changing, and the editor's Save yields a new snapshot. Properties
 * may be null, and both wrappers then start from an empty container.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.ExtraData
{
	public sealed class DomainTerminalExtraData
	{
		public readonly int TerminalId;

		public readonly PropertyContainer Properties;

		public DomainTerminalExtraData(int terminalId, PropertyContainer properties)
		{
			TerminalId = terminalId;
			Properties = properties;
		}

		public DomainTerminalExtraDataView ToView()
		{
			return new DomainTerminalExtraDataView(this);
		}

		public DomainTerminalExtraDataEditor ToEditor()
		{
			return new DomainTerminalExtraDataEditor(this);
		}
	}
}
