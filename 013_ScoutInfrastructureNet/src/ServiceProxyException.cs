using System;

namespace Scout.Infrastructure.Net
{
    /// <summary>
    /// Исключения в сервисах
    /// </summary>
    public class ServiceProxyException : Exception
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public ServiceProxyErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Код ошибки безопасности
        /// </summary>
        public ServiceProxySecurityErrorCode? SecurityErrorCode { get; set; }

        /// <summary>
        /// Инициализирует новый класс исключений
        /// </summary>
        /// <param name="ex">Пойманное исключение</param>
        public ServiceProxyException(Exception ex) : base(ex.Message, ex)
        {
            // The general constructor sets SecurityErrorCode to NoError, so a null
            // SecurityErrorCode only comes from the third constructor.
            this.SecurityErrorCode = ServiceProxySecurityErrorCode.NoError;
            this.ErrorCode = ServiceProxyErrorCode.Unknown;
        }

        /// <summary>
        /// Инициализирует новый класс исключения связанного с безопасностью
        /// </summary>
        /// <param name="ex">Пойманное исключение</param>
        /// <param name="exceptionType">Код ошибки безопасности</param>
        public ServiceProxyException(Exception ex, ServiceProxySecurityErrorCode exceptionType)
            : base(ex.Message, ex)
        {
            // Every security-related failure is reported with ErrorCode SecurityIssue; the
            // specific reason is in SecurityErrorCode.
            this.SecurityErrorCode = exceptionType;
            this.ErrorCode = ServiceProxyErrorCode.SecurityIssue;
        }

        /// <summary>
        /// Инициализирует новый класс исключения связанного с конкретной причиной
        /// </summary>
        /// <param name="ex">Пойманное исключение</param>
        /// <param name="exceptionType">Код ошибки</param>
        public ServiceProxyException(Exception ex, ServiceProxyErrorCode exceptionType)
            : base(ex.Message, ex)
        {
            // SecurityErrorCode is left null here, which tells this path apart from the general
            // constructor's NoError.
            this.ErrorCode = exceptionType;
        }
    }
}
