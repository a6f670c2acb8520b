using System;
using System.Globalization;

namespace Scout.Plugins.Core.ObjectOperations
{
    /// <summary>
    /// Объект запроса на получение даты выполнения операции с объектами.
    /// В конструкторе объекта указывается дата выполнения операции с объектами.
    /// </summary>
    public class ObjectDatetimeRequest
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="ObjectDatetimeRequest"/>.
        /// </summary>
        public ObjectDatetimeRequest()
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ObjectDatetimeRequest"/> типа DateTime.
        /// </summary>
        /// <param name="value">Дата выполнения операции с объектами.</param>
        public ObjectDatetimeRequest(DateTime value)
        {
            DateTime = value;
        }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// Строковое представление объекта <see cref="ObjectDatetimeRequest"/>.
        /// </summary>
        /// <returns>Строка с данными объекта.</returns>
        public override string ToString()
        {
            // The output depends on the current thread culture, so it is meant for display and not
            // for parsing.
            return DateTime.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converting a null request throws NullReferenceException, because the operator reads its
        /// property without a check.
        /// </summary>
        public static implicit operator DateTime(ObjectDatetimeRequest request)
        {
            return request.DateTime;
        }
        
        /// <summary>
        /// Each conversion allocates a new request object.
        /// </summary>
        public static implicit operator ObjectDatetimeRequest(DateTime dateTime)
        {
            return new ObjectDatetimeRequest(dateTime);
        }
    }
}
