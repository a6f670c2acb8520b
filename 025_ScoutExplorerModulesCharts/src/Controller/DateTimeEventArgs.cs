/*
 * Event arguments that carry one DateTime, which the constructor sets and which stays writable
 * afterwards through Value.
 */
using System;
using System.Runtime.CompilerServices;

namespace Scout.Explorer.Modules.Charts.Controller
{
	public class DateTimeEventArgs : EventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DateTimeEventArgs(DateTime dateTime)
		{
			Value = dateTime;
		}

		public DateTime Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _dateTime; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _dateTime = value; }
		}

		private DateTime _dateTime;
	}
}
