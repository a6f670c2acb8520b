using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Статус запроса на получение отчёта
    /// </summary>
    [DataContract]
    public enum ReportRequestStatus : byte
    {
        /// <summary>
        /// Неизвестный статус
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Готово
        /// </summary>
        [EnumMember]
        Ready = 1,
        /// <summary>
        /// В процессе
        /// </summary>
        [EnumMember]
        Processing = 2,
        /// <summary>
        /// Отменён
        /// </summary>
        [EnumMember]
        Cancel = 3,
    }
}
