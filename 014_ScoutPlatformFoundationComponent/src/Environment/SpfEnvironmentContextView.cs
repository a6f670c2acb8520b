namespace Scout.Platform.Foundation.Components.Environment
{
    using Scout.Platform.Library;

    /// <summary>
    /// Контейнер просмотра метаданных SPF-программы.
    /// </summary>
    public sealed class SpfEnvironmentContextView
    {
        /// <summary>
        /// The view keeps the context's container as is and only reads from it; it never writes.
        /// </summary>
        private readonly PropertyContainer _properties;

        /// <summary>
        /// Созадет экземпляр ориентированный на просмотр полей <see cref="SpfEnvironmentContext"/>.
        /// </summary>
        /// <param name="data">Контекст.</param>
        public SpfEnvironmentContextView(SpfEnvironmentContext data)
        {
            // Null input falls back to an empty container, so the getters never hit a null
            // reference.
            _properties = (data != null ? data.Properties : null) ?? new PropertyContainer(null);
        }

        /// <summary>
        /// Алиас для визуальной идентификации процесса.
        /// </summary>
        public string Alias => _properties.GetString(SpfEnvironmentContextEditor.AliasKey);

        /// <summary>
        /// Идентификатор сессии запуска программы.
        /// </summary>
        public string SessionId => _properties.GetString(SpfEnvironmentContextEditor.SessionIdKey);

        /// <summary>
        /// Название основного компонента.
        /// </summary>
        public string ComponentName => _properties.GetString(SpfEnvironmentContextEditor.ComponentNameKey);
    }
}
