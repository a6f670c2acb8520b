using System;
using System.Net;

// ReSharper disable DelegateSubtraction
namespace Scout.Infrastructure.Net.ScoutHttp
{
	/// <summary>
	/// Исключение на отработку неудачного
    /// </summary>
    public class ScoutHttpException : ScoutConnectionException
	{
		/// <summary>
		/// Код ошибки
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Соединение
        /// </summary>
        public ScoutHttpConnection Connection { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр исключения
        /// </summary>
        /// <param name="connection">Ошибочное соединение</param>
        /// <param name="statusCode">Код ошибки</param>
        /// <param name="description">Описание проблемы</param>
        public ScoutHttpException(ScoutHttpConnection connection, HttpStatusCode statusCode, string description = null) : this(connection, statusCode, null, description)
        {
        }

        /// <summary>
        /// Инициализирует новый экземпляр исключения
        /// </summary>
        /// <param name="connection">Ошибочное соединение</param>
        /// <param name="statusCode">Код ошибки</param>
        /// <param name="innerException">Внутреннее исключение</param>
        /// <param name="description">Описание проблемы</param>
        public ScoutHttpException(ScoutHttpConnection connection, HttpStatusCode statusCode, Exception innerException, string description = null)
			: base(description, innerException)
		{
        // ReSharper disable once VirtualMemberCallInConstructor
            this.StatusCode = statusCode;
            // Keeping the connection lets a handler tell which connection failed and act on it.
            this.Connection = connection;
			// The description is passed both to the base constructor and to the Description
			// property.
			this.Description = description;
		}
	}
}
