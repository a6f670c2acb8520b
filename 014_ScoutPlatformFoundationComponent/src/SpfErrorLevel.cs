namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Уровень ошибки.
    /// </summary>
    public enum SpfErrorLevel : byte
    {
        /// <summary>
        /// Нет ошибки.
        /// </summary>
        None = 0,
        /// <summary>
        /// Предупреждение.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// Ошибка.
        /// </summary>
        Error,
    }
}
