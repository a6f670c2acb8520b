namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Ответ с идентификаторами объектов.
    /// </summary>
    public class ObjectIdsResponse
    {
        public ObjectIdsResponse()
        {
            // An empty array by default. The two-argument constructor stores whatever it is given,
            // including null.
            Ids = new int[0];
        }

        public ObjectIdsResponse(bool result, int[] ids)
        {
            Result = result;
            Ids = ids;
        }

        /// <summary>
        /// Идентификаторы объектов.
        /// </summary>
        public int[] Ids { get; set; }

        /// <summary>
        /// Результат выполнения операции.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Текст ошибки, если операция завершилась неудачно.
        /// </summary>
        public string ErrorText { get; set; }
    }
}
