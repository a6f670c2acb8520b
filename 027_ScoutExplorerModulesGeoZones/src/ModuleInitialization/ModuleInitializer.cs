/*
 * Provides an internal static Initialize method marked NoInlining, so it stays a separate call,
 * but its body is empty.
 */
using System.CodeDom.Compiler;

namespace ModuleInitialization
{
    internal class ModuleInitializer
    {
        private static bool initialized;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }
    }
}
