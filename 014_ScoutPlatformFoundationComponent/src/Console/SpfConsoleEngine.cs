/*
 * Routes text commands to named modules, either one call at a time through RunCommand or through
 * an interactive loop over a TextReader and TextWriter. CreateModule stores modules in a
 * concurrent dictionary keyed by trimmed lowercase name. Each run path copies that dictionary, and
 * a module's command table, before looking anything up. RunInteractive lists the modules, lets the
 * user pick one by name or number, and hands control to ProcessModule. ProcessModule runs the
 * module's init action until it succeeds, then loops over commands until quit or exit. Command
 * outcomes come back as SpfDataResult values, which WriteCommandResult logs and prints.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Scout.Platform.Foundation.Components.Diagnostics;

namespace Scout.Platform.Foundation.Components.Console
{
    /// <summary>
    /// Процессор обработки консольных команд по модулям.
    /// </summary>
    public class SpfConsoleEngine
    {
        /// <summary>
        /// Список зарегистрированных консольных модулей.
        /// </summary>
        private readonly ConcurrentDictionary<string, SpfConsoleModule> _modules;
        /// <summary>
        /// Диагностический контекст.
        /// </summary>
        private readonly SpfComponentDiagnosticsContext _diagnostics;
        /// <summary>
        /// заголовок консоли.
        /// </summary>
        private readonly string _title;
        
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="title">Заголовок консоли.</param>
        /// <param name="logger">Логгер.</param>
        /// <param name="logAlias">Алиас в логах.</param>
        public SpfConsoleEngine(string title, ISpfLogger logger = null, string logAlias = null)
        {
            // A null title becomes empty, so RunInteractive always has something to print as its
            // first line.
            _title = title ?? string.Empty;
            // Logger and alias may both be null; all logging in this class goes through this
            // context.
            _diagnostics = new SpfComponentDiagnosticsContext(logger, logAlias);

            // A concurrent map lets modules be added from other threads while a run path copies
            // the collection.
            _modules = new ConcurrentDictionary<string, SpfConsoleModule>();
        }

        /// <summary>
        /// Создать модуль консоли.
        /// </summary>
        /// <param name="moduleName">Название модуля.</param>
        /// <param name="moduleDescription">Описание модуля.</param>
        /// <param name="initAction">Метод инициализации модуля. Вызывается один раз при входе в модуль.</param>
        /// <returns>Объект сконфигурированного модуля.</returns>
        public ISpfConsoleModule CreateModule(string moduleName, string moduleDescription, SpfConsoleActionDelegate initAction = null)
        {
            // Names are trimmed and lowercased so that lookups in RunCommand and RunInteractive,
            // which normalise input the same way, match regardless of case or padding; for example
            // " Net " is stored as "net". A null name throws here.
            moduleName = moduleName.Trim().ToLower();

            var module = new SpfConsoleModule(moduleName, moduleDescription, initAction);
            // Indexer assignment replaces any module already stored under the same normalised name
            // instead of failing, so the last registration wins.
            _modules[moduleName] = module;

            // The caller registers commands on this returned instance, which is the same object
            // the engine keeps in its map.
            return module;
        }

        /// <summary>
        /// Выполнить команду консоли.
        /// </summary>
        /// <param name="consoleIn">Предоставляет методы для чтения из потока ввода консоли.</param>
        /// <param name="consoleOut">Предоставляет методы для записи потоков вывода консоли.</param>
        /// <param name="moduleName">Название модуля.</param>
        /// <param name="commandName">Название команды консоли.</param>
        /// <param name="commandParams">Параметры команды.</param>
        /// <returns>Строку с признаком успешного выполнения команды.</returns>
        public string RunCommand(TextReader consoleIn, TextWriter consoleOut, string moduleName, string commandName, params string[] commandParams)
        {

            // Snapshot of the concurrent map, so the lookups below see one consistent set even if
            // CreateModule runs at the same time.
            var modules = new Dictionary<string, SpfConsoleModule>(_modules);

            // With no modules nothing can match, so an error string is returned instead of an
            // exception.
            if (modules.Count == 0)
            {
                const string errorText = "Не установлено ни одного модуля.";
                _diagnostics.LogDebug($"{errorText} Нажмите любую клавишу для выхода.");
                return $"Error: {errorText}";
            }

            // A null module name becomes empty, which then fails the lookup and produces the
            // unknown module error.
            moduleName = (moduleName ?? string.Empty).Trim().ToLower();
            if (!modules.TryGetValue(moduleName, out var module) || module == null)
            {
                var error = $"Неизвестный модуль {moduleName}";
                _diagnostics.LogDebug(error);
                return $"Error: {error}";
            }

            // The module's command table is copied for the same reason as the module snapshot
            // above.
            var commands = new Dictionary<string, SpfConsoleCommand>(module.Commands);

            // Same normalisation as at registration, so "Status " finds a command registered as
            // "status".
            commandName = (commandName ?? string.Empty).Trim().ToLower();
            if (!commands.TryGetValue(commandName, out var commandDefinition) || commandDefinition == null)
            {
                var error = $"Неизвестная команда: {commandName}";
                _diagnostics.LogDebug(error);
                return $"Error: {error}";
            }

            // Null params are treated as an empty array so the loop below does not throw.
            commandParams = commandParams ?? new string[0];

            // Parameters handed to the command are trimmed and lowercased, and null or empty
            // entries are dropped.
            var param = new List<string>(commandParams.Length);
            for (int i = 1; i < commandParams.Length; i++)
            {
                var commandParam = commandParams[i];
                if (!string.IsNullOrEmpty(commandParam))
                    param.Add(commandParam.Trim().ToLower());
            }

            _diagnostics.LogTrace($"Запуск команды. Модуль {moduleName}, команда: {commandName}, параметры: {string.Join(" ", param)}");

            string result;

            try
            {
                // The delegate receives both streams as well as the parameters, so a command can
                // prompt for further input itself.
                var commandResult = commandDefinition.Execute.Invoke(param.ToArray(), consoleIn, consoleOut);

                // A non-null Value marks success; otherwise ErrorInfo carries the error text and
                // an optional exception.
                if (commandResult.Value != null)
                {
                    _diagnostics.LogTrace($"Команда успешно выполнена. {commandResult.Value}");
                    result = (string)commandResult;
                }
                else
                {
                    var error = commandResult.ErrorInfo.ErrorText;
                    var exception = commandResult.ErrorInfo.Exception;
                    _diagnostics.LogDebug($"Ошибка обработки команды {commandName}: {error}", exception);
                    // On this failure path the command's own error text is returned as is, without
                    // the "Error:" prefix added on the other failure paths.
                    result = error;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the command are logged with the exception and turned into an
                // error string, so a failing command does not make RunCommand throw.
                var error = $"Ошибка обработки команды {commandName}";
                _diagnostics.LogDebug(error, ex);
                result = $"Error: {error}";
            }

            return result;
        }

        /// <summary>
        /// Запустить консоль в интерактивном режиме.
        /// </summary>
        /// <param name="consoleIn">Предоставляет методы для чтения из потока ввода консоли.</param>
        /// <param name="consoleOut">Предоставляет методы для записи потоков вывода консоли.</param>
        public void RunInteractive(TextReader consoleIn, TextWriter consoleOut)
        {
            // The title is printed first, even when no modules are registered.
            consoleOut.WriteLine(_title);
            consoleOut.WriteLine();

            var modules = new Dictionary<string, SpfConsoleModule>(_modules);

            // Maps 0-based positions to modules in the snapshot's enumeration order, so the user
            // can type a number; if modules a and b enumerate in that order, the list shows "0 -
            // a" and "1 - b".
            var modulesIndex = new Dictionary<int, SpfConsoleModule>(_modules.Count);
            var index = 0;
            foreach (var module in modules)
            {
                modulesIndex[index] = module.Value;
                index++;
            }

            if (modules.Count == 0)
            {
                consoleOut.WriteLine("Не установлено ни одного модуля. Нажмите любую клавишу для выхода.");
                // Waits for one character before returning, so the message stays on screen.
                consoleIn.Read();
                return;
            }

            // With exactly one module the menu is skipped and its loop is entered directly; when
            // that loop ends, RunInteractive returns as well.
            if (modules.Count == 1)
            {
                foreach (var module in modules)
                {
                    if (module.Value != null)
                        ProcessModule(module.Value, consoleIn, consoleOut);
                }

                return;
            }

            consoleOut.WriteLine("Список модулей:");
            foreach (var module in modulesIndex)
            {
                if (module.Value != null)
                    consoleOut.WriteLine($"{module.Key} - {module.Value.Name}");
            }

            Greeting(consoleOut);

            try
            {

                // Menu loop; quit or exit returns, and an exception thrown inside ends the loop
                // through the outer catch.
                while (true)
                {
                    consoleOut.WriteLine();
                    consoleOut.Write(">");
                    var command = consoleIn.ReadLine();

                    // Blank input just shows the prompt again.
                    if (string.IsNullOrWhiteSpace(command))
                        continue;

                    string normalizedCommand = command.Trim();

                    if (string.IsNullOrWhiteSpace(normalizedCommand))
                        continue;

                    // The line is split on single spaces, so repeated spaces produce empty tokens
                    // in the tail.
                    var tokens = normalizedCommand.Split(' ');

                    if (tokens.Length == 0)
                        continue;

                    // Only the first token is lowercased, matching the lowercase keys used for
                    // module lookup.
                    var cmd = tokens[0]?.ToLower();

                    if (cmd == null)
                        continue;

                    switch (cmd)
                    {
                        case "exit":
                        case "quit":
                            return;

                        default:
                        {
                            // The tail holds every token after the first and is empty when only
                            // one word was typed; for example "help net" gives a tail of ["net"].
                            var tail = new string[tokens.Length - 1];
                            if (tokens.Length > 1)
                                Array.Copy(tokens, 1, tail, 0, tokens.Length - 1);

                            switch (cmd)
                            {
                                case "help":
                                {
                                    // Only the first tail token is used as a module name filter;
                                    // any further tokens are ignored.
                                    var paramValue = tail.Length == 0 ? null : tail[0]?.Trim().ToLower();

                                    var hasValues = false;

                                    foreach (var item in modules)
                                    {
                                        if (item.Value != null)
                                        {
                                            // With a filter, only the module whose name matches
                                            // exactly is printed, and the search stops at it.
                                            if (!string.IsNullOrEmpty(paramValue))
                                            {
                                                if (!paramValue.Equals(item.Value.Name))
                                                    continue;

                                                consoleOut.WriteLine();
                                                consoleOut.WriteLine(item.Value.Name);
                                                consoleOut.WriteLine(item.Value.Description);
                                                hasValues = true;
                                                break;
                                            }

                                            // Without a filter, every module's name and
                                            // description is printed.
                                            consoleOut.WriteLine();
                                            consoleOut.WriteLine(item.Value.Name);
                                            consoleOut.WriteLine(item.Value.Description);
                                        }
                                    }

                                    if (!hasValues)
                                        consoleOut.WriteLine("Модуль не найден.");

                                    break;
                                }

                                default:

                                    // The typed word is first tried as a module name and then as a
                                    // number into modulesIndex; for example "1" selects the module
                                    // listed as 1.
                                    modules.TryGetValue(cmd, out var module);

                                    if (module == null)
                                    {
                                        // A word that is neither a module name nor an integer
                                        // reports an unknown module and returns to the prompt.
                                        if (!int.TryParse(cmd, out var i))
                                        {
                                            consoleOut.WriteLine("Неизвестный модуль. Для получения информации по командам наберите help");
                                            break;
                                        }

                                        modulesIndex.TryGetValue(i, out module);

                                        if (module == null)
                                        {
                                            consoleOut.WriteLine("Неизвестный модуль. Для получения информации по командам наберите help");
                                            break;
                                        }
                                    }

                                    // Exceptions escaping ProcessModule are printed with message
                                    // and stack trace, and the menu loop continues.
                                    try
                                    {
                                        ProcessModule(module, consoleIn, consoleOut);
                                        // The greeting is shown again after leaving a module, so
                                        // the user sees the menu hints.
                                        Greeting(consoleOut);
                                    }
                                    catch (Exception ex)
                                    {
                                        _diagnostics.LogDebug($"Ошибка обработки модуля {module.Name}", ex);
                                        consoleOut.WriteLine(ex.Message);
                                        consoleOut.WriteLine(ex.StackTrace);
                                    }

                                    break;
                            }
                        }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised by the loop itself, outside the per-module catch, end the
                // interactive session after being logged.
                _diagnostics.LogDebug("Ошибка обработки команд консоли.", ex);
            }
        }

        private void Greeting(TextWriter consoleOut)
        {
            consoleOut.WriteLine();
            consoleOut.WriteLine("Вводите команды.");
            consoleOut.WriteLine("Для выбора модуля введите его название или соответствующий номер");
            consoleOut.WriteLine("Для отображения списка модулей ещё раз введите help. Для описания модуля введите help с параметром: название модуля.");
            consoleOut.WriteLine("Для выхода введите quit или exit.");
            consoleOut.WriteLine();
        }

        private void ProcessModule(SpfConsoleModule module, TextReader consoleIn, TextWriter consoleOut)
        {

            // The copies are taken once on entry, so commands registered while this loop runs are
            // not seen until the module is entered again.
            var commands = new Dictionary<string, SpfConsoleCommand>(module.Commands);
            var allCommandList = new List<SpfConsoleCommand>(commands.Values);
            // Sorting uses SpfConsoleCommand.CompareTo, an ordinal comparison of names, so help
            // lists commands in ordinal order.
            allCommandList.Sort();

            if (module.InitAction != null)
            {
                // Init runs only while the module is not marked as initialised, so a successful
                // init is not repeated on later entries.
                if (!module.IsInited)
                {
                    _diagnostics.LogTrace($"Запуск модуля {module.Name}...");
                    consoleOut.WriteLine($"Запуск модуля {module.Name}...");

                    try
                    {
                        // Time is measured only around the init call and reported in whole seconds
                        // by WriteCommandResult.
                        var timer = Stopwatch.StartNew();
                        var initResult = module.InitAction.Invoke(consoleIn, consoleOut);
                        timer.Stop();
                        // "_init" stands in as the command name in the log and console output for
                        // the init step.
                        WriteCommandResult(module.Name, "_init", initResult, consoleOut, timer.Elapsed);

                        // When the init result converts to false, the method returns before the
                        // command loop and IsInited stays false, so the next entry retries init.
                        if (!(bool)initResult)
                        {
                            _diagnostics.LogTrace($"Ошибка запуска модуля {module.Name}.");
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from init is logged at trace and debug level and the user
                        // goes back to the menu; init is tried again on the next entry.
                        _diagnostics.LogTrace($"Ошибка запуска модуля {module.Name}.");
                        _diagnostics.LogDebug($"Ошибка запуска модуля {module.Name}.", ex);

                        return;
                    }
                }
            }

            // Also set when there is no init action, since nothing needs to run first.
            module.IsInited = true;

            _diagnostics.LogTrace($"Запущен модуль {module.Name}.");

            consoleOut.WriteLine();
            consoleOut.WriteLine($"Модуль {module.Name}");
            consoleOut.WriteLine();


            consoleOut.WriteLine("Вводите команды.");
            consoleOut.WriteLine("Для получения информации по перечню команд, введите help.");
            consoleOut.WriteLine("Для выхода из модуля введите quit или exit.");
            consoleOut.WriteLine();

            try
            {

                // Same input handling as the menu loop; quit or exit returns to the caller, which
                // is the menu or RunInteractive itself.
                while (true)
                {

                    consoleOut.WriteLine();
                    consoleOut.Write(">");
                    var command = consoleIn.ReadLine();

                    if (string.IsNullOrWhiteSpace(command))
                        continue;

                    var normalizedCommand = command.Trim();

                    if (string.IsNullOrWhiteSpace(normalizedCommand))
                        continue;

                    var tokens = normalizedCommand.Split(' ');

                    if (tokens.Length == 0)
                        continue;

                    if (tokens[0] == null)
                        continue;

                    var cmd = tokens[0].ToLower();

                    switch (cmd)
                    {
                        case "exit":
                        case "quit":
                            return;

                        default:

                        {
                            var tail = new string[tokens.Length - 1];
                            if (tokens.Length > 1)
                                Array.Copy(tokens, 1, tail, 0, tokens.Length - 1);

                            // help is answered here from the sorted list before the command table
                            // is consulted, so a registered command named help is never run from
                            // this loop.
                            if (cmd == "help")
                            {
                                var helpResult = HelpCommand(tail, allCommandList);
                                WriteCommandResult(module.Name, cmd, helpResult, consoleOut, TimeSpan.Zero);
                            }
                            else
                            {
                                _diagnostics.LogTrace($"Запуск команды {module.Name}.{cmd} с параметрами {string.Join(" ", tail)}.");

                                // TryGetValue leaves commandDefinition null for an unknown name,
                                // which is reported below.
                                commands.TryGetValue(cmd, out var commandDefinition);
                                if (commandDefinition == null)
                                {
                                    consoleOut.WriteLine("Неизвестная команда. Для получения информации по командам наберите help");
                                    break;
                                }

                                try
                                {
                                    var timer = Stopwatch.StartNew();
                                    // The tail tokens are passed unchanged, without the trimming,
                                    // lowercasing and filtering that RunCommand applies.
                                    var executeResult = commandDefinition.Execute.Invoke(tail, consoleIn, consoleOut);
                                    timer.Stop();
                                    WriteCommandResult(module.Name, cmd, executeResult, consoleOut, timer.Elapsed);
                                }
                                catch (Exception ex)
                                {
                                    // The exception is logged and printed, and the loop keeps
                                    // reading commands.
                                    _diagnostics.LogDebug($"Ошибка обработки команды {module.Name}.{cmd}", ex);
                                    consoleOut.WriteLine(ex.Message);
                                    consoleOut.WriteLine(ex.StackTrace);
                                }
                            }
                        }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _diagnostics.LogDebug("Ошибка обработки команд консоли.", ex);
            }
        }

        /// <summary>
        /// Shared printer for init, help and command results. On success it prints Value; on
        /// failure it prints an error line with the elapsed time, then the exception's message and
        /// stack trace if there is one. Seconds are truncated, so 2.9 s shows as 2с.
        /// </summary>
        private void WriteCommandResult(string moduleName, string commandName,
            SpfDataResult<string> commandResult, TextWriter consoleOut, TimeSpan elapsed)
        {
            if (commandResult.Value != null)
            {
                _diagnostics.LogTrace($"Команда {moduleName}.{commandName} успешно выполнена. Время выполнения: {(int)elapsed.TotalSeconds}с");
                consoleOut.WriteLine(commandResult.Value);
            }
            else
            {
                var errorText = commandResult.ErrorInfo.ErrorText;
                var exception = commandResult.ErrorInfo.Exception;

                _diagnostics.LogTrace($"Команда {moduleName}.{commandName} завершена с ошибкой.");
                _diagnostics.LogDebug($"Ошибка обработки команды {moduleName}.{commandName}: {errorText}", exception);
                consoleOut.WriteLine($"Ошибка выполнения команды. Время выполнения: {(int)elapsed.TotalSeconds}с. {errorText}");

                if (exception != null)
                {
                    consoleOut.WriteLine(exception.Message);
                    consoleOut.WriteLine(exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// Builds help text from the sorted list: no parameter lists every command, one parameter
        /// lists only the command with exactly that lowercase name, and more than one parameter is
        /// an error.
        /// </summary>
        private static SpfDataResult<string> HelpCommand(IReadOnlyList<string> commandParams, IReadOnlyList<SpfConsoleCommand> allCommandList)
        {
            string paramValue = null;
            if (commandParams.Count == 1)
                paramValue = commandParams[0]?.Trim().ToLower();

            if (commandParams.Count > 1)
                return new SpfError("Некорректное количество параметров.");

            var hasValues = false;
            var sb = new System.Text.StringBuilder();
            foreach (var command in allCommandList)
            {
                if (command == null)
                    continue;

                // Matching is exact equality with the stored lowercase name; for example "help
                // Status" is lowered to "status" before this check.
                if (paramValue != null)
                {
                    if (paramValue != command.CommandName)
                        continue;
                }

                // Each entry is a blank line, the command name and its description, each on its
                // own line.
                sb.AppendLine();
                sb.AppendLine(command.CommandName);
                sb.AppendLine(command.Description);

                hasValues = true;
            }

            // An unmatched filter returns an error instead of empty text; without a filter, a
            // module with no commands yields an empty string.
            if (paramValue != null && !hasValues)
                return new SpfError("Команда не найдена.");

            return sb.ToString();
        }
    }
}
