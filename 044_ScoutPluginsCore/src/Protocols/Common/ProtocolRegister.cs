/*
 * Discovers each IProtocol implementation in the assemblies loaded into the current AppDomain and
 * keeps one instance of each in a shared static list. The scan runs once, in the static
 * constructor on first use of the class, so assemblies loaded later are not included. Failures are
 * logged per assembly and do not stop the scan, and GetProtocols returns whatever was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Protocols.Common
{
    public static class ProtocolRegister
    {
        private static List<IProtocol> _protocols;

        static ProtocolRegister()
        {
            try
            {
                _protocols = new List<IProtocol>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        // Abstract classes, other interfaces deriving from IProtocol and types without
                        // a public parameterless constructor are skipped, since CreateInstance would throw.
                        var validTypes = assembly.GetTypes().Where(t => typeof(IProtocol).IsAssignableFrom(t) && t != typeof(IProtocol)
                            && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
                            && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null)).ToArray();
                        foreach (var type in validTypes)
                        {
                            // Created through the parameterless constructor. If that constructor
                            // throws, the exception is caught below: the rest of this assembly is
                            // abandoned, but instances already added stay in the list.
                            var protocol = (IProtocol) Activator.CreateInstance(type);
                            _protocols.Add(protocol);
                        }
                    }
                    catch (ReflectionTypeLoadException ex)
                    {
                        LogManager.ExceptionLog.ErrorException(string.Format("[ProtocolRegister] error on assembly {0}", assembly.FullName), ex);
                        if (ex.LoaderExceptions != null)
                        {
                            var i = 0;
                            foreach (var inner in ex.LoaderExceptions)
                            {
                                i++;
                                LogManager.ExceptionLog.ErrorException(string.Format("Inner LoaderExceptions {0}:", i), inner);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.ExceptionLog.ErrorException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// Returns the shared list itself, not a copy, so any change a caller makes is seen by
        /// every later caller.
        /// </summary>
        public static List<IProtocol> GetProtocols()
        {
            return _protocols;
        }
    }
}
