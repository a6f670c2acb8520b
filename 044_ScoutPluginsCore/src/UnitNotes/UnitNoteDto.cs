/*
 * Plain data record of one note attached to a unit, with its author account and UTC timestamp.
 */
using System;

namespace Scout.Plugins.Core.UnitNotes
{
	public class UnitNoteDto
	{
		public int Id { get; set; }

		public int UnitId { get; set; }

		public int AccountId { get; set; }

		public string AccountName { get; set; }

		public DateTime TimeStampUtc { get; set; }

		public string Text { get; set; }
	}
}
