using System;

namespace Scout.Plugins.Core.Reports.Templates
{
    /// <summary>
    /// Helpers for checking and copying template DTOs.
    /// </summary>
    public static class ReportTemplateDtoExtension
    {
        #region Public static methods

        public static bool IsNew(this ReportTemplateDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(string.Format("{0} can't be null", "dto"));

            // ReportTemplateId будет равен 0 перед сохранением объекта
            return dto.ReportTemplateId == 0;
        }

        /// <summary>
        /// Обновляет шаблон отчета
        /// </summary>
        /// <remarks>
        /// ВАЖНО! Изменения, должны быть синхронизированы с <see cref="ReportTemplate.Update"/>
        /// </remarks>
        /// <param name="to">Шаблон, принимающий обновление</param>
        /// <param name="from">Шаблон с обновлениями</param>
        public static void Update(this ReportTemplateDto to, ReportTemplateDto from)
        {
            if (to == null)
                throw new ArgumentNullException(string.Format("{0} can't be null", "to"));
            if (from == null)
                throw new ArgumentNullException(string.Format("{0} can't be null", "from"));
            
            to.ReportTemplateId = from.ReportTemplateId;
            to.Body = from.Body;
            to.Description = from.Description;
            to.Name = from.Name;
            to.ReportTypeId = from.ReportTypeId;
        }

        #endregion
    }
}
