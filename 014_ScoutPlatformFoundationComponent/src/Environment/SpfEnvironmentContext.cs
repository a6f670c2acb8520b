namespace Scout.Platform.Foundation.Components.Environment
{
    using Scout.Platform.Library;

    /// <summary>
    /// Контекст выполнения SPF-программы.
    /// </summary>
    public sealed class SpfEnvironmentContext
    {
        /// <summary>
        /// Свойства контекста.
        /// </summary>
        public readonly PropertyContainer Properties;

        /// <summary>
        /// Создаёт контекст SPF-программы на основе данных <paramref name="properties"/>.
        /// </summary>
        /// <param name="properties">Свойства контекста.</param>
        public SpfEnvironmentContext(PropertyContainer properties = null)
        {
            // A null argument gets an empty container, so Properties is never null.
            Properties = properties ?? new PropertyContainer(null);
        }

        /// <summary>
        /// The editor works on its own editable form of these properties; only Save produces a new
        /// context, and this one stays as it is.
        /// </summary>
        public SpfEnvironmentContextEditor ToEditor()
        {
            return new SpfEnvironmentContextEditor(this);
        }

        public SpfEnvironmentContextView ToView()
        {
            return new SpfEnvironmentContextView(this);
        }
    }
}
