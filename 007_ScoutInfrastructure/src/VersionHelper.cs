using System;
using System.Reflection;

namespace Scout.Infrastructure
{
    /// <summary>
    /// Статический класс, предоставляет версии различных блоков ПО Scout. 
    /// </summary>    
    public static class VersionHelper
    {
        /// <summary>
        /// Версия запущенного приложения.
        /// </summary>
        public static ScoutVersion CurrentExeVersion
        {
            get
            {
                // This is the process's entry assembly, not this library, and it needs a managed
                // entry point.
                return new ScoutVersion(Assembly.GetEntryAssembly().GetName().Version);
            }
        }

        /// <summary>
        /// Версия текущей сборки, в которой находится этот код (из которой он вызывается).
        /// </summary>
        public static ScoutVersion CurrentAssemblyVersion
        {
            get
            {
                // GetCallingAssembly names the assembly whose code invoked this getter, so each
                // caller sees its own version. JIT inlining can change which assembly that is.
                return new ScoutVersion(Assembly.GetCallingAssembly().GetName().Version);
            }
        }

        /// <summary>
        /// Версия сборки, в которой содержится класс <see cref="ScoutId"/>(версия ядра и тд), 
        /// а также прочие, уникальные настройки программы.
        /// </summary>
        public static ScoutVersion CurrentInfrastructureVersion
        {
            get
            {
                // Always the assembly that defines ScoutId, whichever assembly calls.
                return GetTypeAssemblyVersion(typeof(ScoutId));
            }
        }

         /// <summary>
        /// Получает версию сборки, к которой относиться указанный тип.
        /// </summary>
        /// <param name="type">Тип, к сборке которого надо получить версию.</param>
        /// <returns>Версия сборки указанного типа.</returns>
        public static ScoutVersion GetTypeAssemblyVersion(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type"); 
            }
            // An unset Build or Revision reads as 0 through the clamping constructor.
            return new ScoutVersion(type.Assembly.GetName().Version);
        }
    }
}
