using System;

namespace Scout.Plugins.Core.Reports
{
    /// <summary>
    /// Регистратор описаний отчетов
    /// </summary>
    public interface IReportDescriptionRegistrar
    {
        /// <summary>
        /// Регистрация описания нового отчета
        /// </summary>
        /// <param name="reportTypeId">Уникальное идентификатор типа отчета</param>
        /// <param name="descriptor">Описание типа отчета</param>
        bool RegisterDescriptor(Guid reportTypeId, IReportDescriptor descriptor);

        /// <summary>
        /// Регистрация объявления о наличии нового отчета в системе
        /// </summary>
        /// <param name="reportTypeId">Идентификатор типа отчета</param>
        /// <param name="descriptorInfo">Объявление о наличии нового отчета в системе</param>
        bool RegisterDescriptorInfo(Guid reportTypeId, ReportDescriptorInfo descriptorInfo);

        /// <summary>
        /// Удаление описания отчета
        /// </summary>
        /// <param name="reportTypeId">Уникальный идентификатор типа отчета</param>
        void UnregisterDescriptor(Guid reportTypeId);

        /// <summary>
        /// Получение описания отчета
        /// </summary>
        IReportDescriptor GetDescriptor(Guid reportTypeId);

        /// <summary>
        /// Получение объявления о наличии в системе отчета
        /// </summary>
        /// <param name="reportTypeId">Идентификатор типа отчета</param>
        /// <returns><see cref="ReportDescriptorInfo"/></returns>
        ReportDescriptorInfo GetDescriptorInfo(Guid reportTypeId);

        /// <summary>
        /// Получение описания отчетов
        /// </summary>
        IReportDescriptor[] GetAllReports();
    }
}
