/*
 * Fills a type's static delegate fields at run time from metadata tokens in this assembly's
 * manifest module.
 */
using System;
using System.Reflection;

namespace Scout.Plugins.Core.Client.Explorer
{
    internal class MsilLoader
    {
        internal static Module ManifestModule;

        internal static void LoadAllTypesOf(int typemdt)
        {
            // Each public field receives a delegate of the resolved type, bound to the method
            // found through a token computed from that field's own token.
            Type type = ManifestModule.ResolveType(33554432 + typemdt);
            foreach (FieldInfo fieldInfo in type.GetFields())
            {
                MethodInfo method = (MethodInfo)ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 100663296);
                fieldInfo.SetValue(null, Delegate.CreateDelegate(type, method));
            }
        }

        static MsilLoader()
        {
            ManifestModule = typeof(MsilLoader).Assembly.ManifestModule;
        }

        internal delegate void ObjectCallback(object o);
    }
}
