namespace Scout.Platform.Foundation.Components
{
    /// <summary>
    /// Описание компонента.
    /// </summary>
    public class SpfComponentDescription
    {
        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        public SpfComponentDescription(string name, string description = null)
        {
            // Both values are stored as given, and null is allowed.
            Name = name;
            Description = description;
        }

        #endregion

        #region Имя компонента

        /// <summary>
        /// Имя компонента.
        /// </summary>
        public readonly string Name;

        #endregion

        #region Описание компонента

        /// <summary>
        /// Описание компонента.
        /// </summary>
        public readonly string Description;

        #endregion

        #region Неявное приведение из строки в описание компонента

        /// <summary>
        /// Неявное приведение из строки в описание компонента.
        /// </summary>
        public static implicit operator SpfComponentDescription(string name)
        {
            // Lets a plain string stand for a description. "Db" becomes one named Db with no
            // description text.
            return new SpfComponentDescription(name);
        }

        #endregion
    }
}
