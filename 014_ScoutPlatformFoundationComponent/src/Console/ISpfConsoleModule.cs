/*
 * Declares a named, described console module that registers commands; each command receives an
 * argument array plus console reader and writer, and returns a string data result.
 */
using System;

namespace Scout.Platform.Foundation.Components.Console
{
    public delegate SpfDataResult<string> SpfConsoleCommandDelegate(string[] args, System.IO.TextReader consoleIn, System.IO.TextWriter consoleOut);

    public interface ISpfConsoleModule
    {
        String Name { get; }
        String Description { get; }
        void RegisterCommand(string commandName, SpfConsoleCommandDelegate commandFunc, string description);
    }
}
