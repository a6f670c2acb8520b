using System;

namespace Scout.Plugins.Core.ObjectOperations
{
    
    /// <summary>
    /// The response reports success and an optional date. When Result is false, ErrorText holds the
    /// reason and Value may be null.
    /// </summary>
    public class ObjectDatetimeResponse
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="ObjectDatetimeResponse"/>.
        /// </summary>
        public ObjectDatetimeResponse()
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ObjectDatetimeResponse"/> типа Boolean и DateTime.
        /// </summary>
        /// <param name="result">Факт успешного выполнения метода.</param>
        /// <param name="value">Дата и время последнего входа/выхода пользователя в систему.</param>
        public ObjectDatetimeResponse(bool result, DateTime? value)
        {
            Result = result;
            Value = value;
        }

        /// <summary>
        /// Результат успешного выполнения метода.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// Содержит информацию об ошибках.
        /// </summary>
        public string ErrorText { get; set; }

        /// <summary>
        /// Дата и время операции с объектами.
        /// </summary>
        public DateTime? Value { get; set; }
    }
}
