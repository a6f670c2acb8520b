/*
 * Holds one process-wide ManagerContextModel, created lazily on first use of Instance, whose scope
 * context can be replaced but not cleared.
 */
using System;

namespace Scout.Plugins.Core.Client.Manager
{
	public class ManagerContextModel
	{
		private static readonly Lazy<ManagerContextModel> InstanceFactory
			= new Lazy<ManagerContextModel>(() => { return new ManagerContextModel(); });

		private ManagerContextModel() { }

		public static ManagerContextModel Instance
		{
			get { return InstanceFactory.Value; }
		}


		public IScopeContext ScopeContext { get; private set; }


		public void SetScopeContext(IScopeContext scopeContext)
		{
			// A null argument leaves the current context as it is, so once set, ScopeContext never
			// returns to null.
			if(scopeContext == null)
				return;

			this.ScopeContext = scopeContext;
		}
	}
}
