namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Ответ на операцию над объектом.
    /// </summary>
    public class ObjectOperationResponse
    {
        /// <summary>
        /// Результат выполнения операции.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Текст ошибки, если операция завершилась неудачно.
        /// </summary>
        public string ErrorText { get; set; }

        public ObjectOperationResponse(bool result)
        {
            Result = result;
        }

        public ObjectOperationResponse(bool result, string errorText)
        {
            Result = result;
            ErrorText = errorText;
        }

        public ObjectOperationResponse()
        {
        }

        /// <summary>
        /// A null response counts as false instead of throwing, so a missing reply reads as a
        /// failure.
        /// </summary>
        public static implicit operator bool(ObjectOperationResponse response)
        {
            return response != null && response.Result;
        }

        public static implicit operator ObjectOperationResponse(bool response)
        {
            // The error text stays null when the response is built from a bool.
            return new ObjectOperationResponse(response);
        }
    }
}
