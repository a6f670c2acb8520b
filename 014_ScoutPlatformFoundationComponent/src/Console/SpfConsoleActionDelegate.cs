/*
 * Console callback shaped like a console command, but without arguments.
 */
using System;

namespace Scout.Platform.Foundation.Components.Console
{
    public delegate SpfDataResult<string> SpfConsoleActionDelegate(System.IO.TextReader consoleIn, System.IO.TextWriter consoleOut);
}
