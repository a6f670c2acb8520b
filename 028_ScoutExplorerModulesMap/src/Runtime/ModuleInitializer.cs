/*
 * Holds an internal class whose static Initialize method, instance constructor and static
 * constructor all have empty bodies.
 */
namespace Scout.Explorer.Modules.Map.Runtime {
    using System.Runtime.CompilerServices;
    
    
    internal class ModuleInitializer {
        
        private static bool initialized;
        
        /// <summary>
        /// NoInlining keeps each call a distinct method call at runtime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize() {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleInitializer() {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ModuleInitializer() {
        }
    }
}
