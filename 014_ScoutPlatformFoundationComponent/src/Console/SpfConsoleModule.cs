using System.Collections.Concurrent;

namespace Scout.Platform.Foundation.Components.Console
{
    /// <summary>
    /// Модуль консоли.
    /// </summary>
    internal sealed class SpfConsoleModule : ISpfConsoleModule
    {
        /// <summary>
        /// Список зарегистрированных команд модуля.
        /// </summary>
        public readonly ConcurrentDictionary<string, SpfConsoleCommand> Commands;
        /// <summary>
        /// Метод инициализации модуля.
        /// </summary>
        public readonly SpfConsoleActionDelegate InitAction;
        /// <summary>
        /// Признак выполненной инициализации модуля.
        /// </summary>
        public bool IsInited;

        /// <summary>
        /// Название модуля.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Описание модуля.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="name">Название модуля.</param>
        /// <param name="description">Описание модуля.</param>
        /// <param name="initAction">Метод инициализации модуля.</param>
        public SpfConsoleModule(string name, string description, SpfConsoleActionDelegate initAction)
        {
            // The module name is stored as passed; the engine lower-cases it before creating the
            // module.
            Name = name;
            Description = description;
            InitAction = initAction;
            Commands = new ConcurrentDictionary<string, SpfConsoleCommand>();
        }

        /// <summary>
        /// Зарегистрировать команду модуля.
        /// </summary>
        /// <param name="commandName">Название команды.</param>
        /// <param name="commandFunc">Метод выполнения команды.</param>
        /// <param name="description">Описание команды.</param>
        public void RegisterCommand(string commandName, SpfConsoleCommandDelegate commandFunc, string description)
        {
            // Names are stored trimmed and lower-cased so lookup of the lower-cased console input
            // matches; a null name throws here.
            commandName = commandName.Trim().ToLower();

            var command = new SpfConsoleCommand(commandName, description, commandFunc);
            // Registering a name that already exists replaces the earlier command silently.
            Commands[command.CommandName] = command;
        }
    }
}
