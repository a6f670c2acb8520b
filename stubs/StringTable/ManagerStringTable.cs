// Stands in for the hidden-string lookup that 036 (Scout.Manager) calls as StringTable.YLPM1s0aCa(int).
// It decodes nothing: every id gives string.Empty.
// The namespace StringTable above (039's form) and a global class StringTable cannot live side by side in
// what Scout.Manager sees (CS0101 in one assembly, CS0434 across two, and Scout.Manager sees all that
// Scout.Plugins.Core.Client sees), so the class sits in the two namespaces whose code calls it, where the
// compiler finds it before the global namespace StringTable; only Scout.Manager sees it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Scout.Manager")]

namespace Scout.Manager
{
    internal static class StringTable
    {
        public static string YLPM1s0aCa(int id)
        {
            return string.Empty;
        }
    }
}

namespace SessionPlugin
{
    internal static class StringTable
    {
        public static string YLPM1s0aCa(int id)
        {
            return string.Empty;
        }
    }
}
