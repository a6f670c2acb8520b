/*
 * Process-wide registry of loaded assemblies keyed by full name. It is hooked into
 * AppDomain.AssemblyResolve, so the runtime can obtain an assembly registered here when its normal
 * loading fails. The singleton is created lazily and thread-safely, and its constructor subscribes
 * the handler. Calling Init through Instance therefore forces that subscription even though Init
 * itself does nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Scout.Infrastructure.Plugins.Packages
{
	public class AssemblyController
	{
		private readonly Dictionary<string, Assembly> _assemblies;

		public static AssemblyController Instance
		{
			get { return InstanceFactory.Value; }
		}

		private AssemblyController()
		{
			_assemblies = new Dictionary<string, Assembly>();

			// Subscribes to AssemblyResolve event.
			AppDomain.CurrentDomain.AssemblyResolve += OnCurrentDomainAssemblyResolve;
		}

		/// <summary>
		/// Looks up by the exact requested full name. A request that differs in version, culture or
		/// key token from the registered FullName does not match.
		/// </summary>
		private Assembly OnCurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
		{
			return ResolveAssembly(args.Name);
		}

		/// <summary>
		/// Initializes AssemblyController by triggering creation of its instance.
		/// </summary>
		public void Init()
		{
		}

		public Assembly ResolveAssembly(string assemblyFullName)
		{
			Assembly result;
			bool found;
			// Locked because resolve events can arrive on any thread while registration is in
			// progress.
			lock(_assemblies)
			{
				found = _assemblies.TryGetValue(assemblyFullName, out result);
			}
			if(!found)
			{
				// Returning null tells the runtime this handler could not supply the assembly.
				return null;
			}

			return result;
		}

		public void RegisterAssembly(Assembly assembly)
		{
			if(assembly == null)
			{
				return;
			}

			lock(_assemblies)
			{
				// The first registration for a full name wins. Later assemblies with the same full
				// name are ignored, not swapped in.
				if(_assemblies.ContainsKey(assembly.FullName))
				{
					return;
				}

				_assemblies[assembly.FullName] = assembly;
			}
		}

		private static readonly Lazy<AssemblyController> InstanceFactory = 
			new Lazy<AssemblyController>(() => new AssemblyController(), true);
	}
}
