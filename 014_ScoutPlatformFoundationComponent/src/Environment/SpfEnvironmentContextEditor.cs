namespace Scout.Platform.Foundation.Components.Environment
{
    using Scout.Platform.Library;

    /// <summary>
    /// Контейнер редактирования метаинформации.
    /// </summary>
    public sealed class SpfEnvironmentContextEditor
    {
        private readonly PropertyContainerEditor _properties;

        /// <summary>
        /// These keys are shared with the view, so renaming one changes what both sides read and
        /// write.
        /// </summary>
        internal const string AliasKey = "alias";
        internal const string SessionIdKey = "session_id";
        internal const string ComponentNameKey = "component_name";

        /// <summary>
        /// Создает экземпляр ориентированный на создание <see cref="SpfEnvironmentContext"/>
        /// </summary>
        /// <param name="data">Контекст.</param>
        public SpfEnvironmentContextEditor(SpfEnvironmentContext data)
        {
            // A null context or null properties both start the editor from an empty container.
            _properties = ((data != null ? data.Properties : null) ?? new PropertyContainer(null)).ToEditor();
        }

        /// <summary>
        /// Создает экземпляр ориентированный на создание <see cref="SpfEnvironmentContext"/>
        /// </summary>
        public SpfEnvironmentContextEditor()
        {
            _properties = new PropertyContainerEditor(null);
        }

        /// <summary>
        /// Алиас для визуальной идентификации процесса.
        /// </summary>
        public string Alias
        {
            get => _properties.GetString(AliasKey);
            set => _properties.SetString(AliasKey, value);
        }

        /// <summary>
        /// Идентификатор сессии запуска программы.
        /// </summary>
        public string SessionId
        {
            get => _properties.GetString(SessionIdKey);
            set => _properties.SetString(SessionIdKey, value);
        }

        /// <summary>
        /// Название основного компонента.
        /// </summary>
        public string ComponentName
        {
            get => _properties.GetString(ComponentNameKey);
            set => _properties.SetString(ComponentNameKey, value);
        }

        /// <summary>
        /// Each call creates a new context from the current edits, and the editor can still be used
        /// afterwards.
        /// </summary>
        public SpfEnvironmentContext Save()
        {
            return new SpfEnvironmentContext(_properties.ToContainer());
        }
    }
}
