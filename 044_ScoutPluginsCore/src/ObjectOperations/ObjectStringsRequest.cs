namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Запрос объекта по строковой модели данных.
    /// </summary>
    public class ObjectStringsRequest
    {
        /// <summary>
        /// This may be null: the default constructor leaves it unset, and the reader keeps a null
        /// array null.
        /// </summary>
        public string[] Strings { get; set; }

        public ObjectStringsRequest()
        {
        }
    }
}
