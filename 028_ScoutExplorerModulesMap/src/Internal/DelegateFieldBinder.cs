/*
 * Fills static delegate fields at run time. BindDelegateFields resolves a type in this assembly's
 * manifest module by metadata token, then sets each public field of that type to a delegate of
 * that type, bound to a method resolved from the field's own token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace Scout.Explorer.Modules.Map.Internal
{
	internal class DelegateFieldBinder
	{
		internal delegate void ObjectAction(object o);

		internal static Module ManifestModule;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateFieldBinder()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			ManifestModule = typeof(DelegateFieldBinder).Assembly.ManifestModule;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DelegateFieldBinder()
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindDelegateFields(int typeToken)
		{
			// 33554432 is 0x02000000, the TypeDef table tag, so typeToken is a row number.
			Type type = ManifestModule.ResolveType(33554432 + typeToken);
			FieldInfo[] fields = type.GetFields();
			foreach (FieldInfo fieldInfo in fields)
			{
				// Adding 0x06000000 to a field token (0x04000005) gives 0x0A000005, the
				// member-reference row with that number.
				MethodInfo method = (MethodInfo)ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
				fieldInfo.SetValue(null, Delegate.CreateDelegate(type, method));
			}
		}
	}
}
