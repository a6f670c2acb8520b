using System;

namespace Scout.Platform.Foundation.Components.Console
{
    /// <summary>
    /// Команда консоли в подсистеме.
    /// </summary>
    internal sealed class SpfConsoleCommand : IComparable<SpfConsoleCommand>
    {
        /// <summary>
        /// Название команды.
        /// </summary>
        public readonly string CommandName;
        /// <summary>
        /// Метод выполнения команды.
        /// </summary>
        public readonly SpfConsoleCommandDelegate Execute;
        /// <summary>
        /// Описание команды.
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// конструктор.
        /// </summary>
        /// <param name="commandName">Название команды.</param>
        /// <param name="commandFunc">Метод выполнения команды.</param>
        /// <param name="description">Описание команды.</param>
        public SpfConsoleCommand(string commandName, string description, SpfConsoleCommandDelegate commandFunc)
        {
            // Callers pass the name already trimmed and lower-cased, which lookups in the engine
            // depend on.
            CommandName = commandName;
            Execute = commandFunc;
            Description = description;
        }

        /// <summary>
        /// Метод сравнения объектов команд консоли.
        /// </summary>
        /// <param name="other">Объект команды консоли.</param>
        /// <returns>Результат сравнения объектов команд консоли.</returns>
        public int CompareTo(SpfConsoleCommand other) => string.Compare(CommandName, other.CommandName, StringComparison.Ordinal);
    }
}
