/*
 * Holds one stored report template: its numeric id, report type id, name, description and
 * serialized body, plus a Clone that copies these values into a new object.
 */
using System;

namespace Scout.Plugins.Core.Reports.Templates
{
    public class ReportTemplateDto
    {
        #region Public properties

        public int ReportTemplateId { get; set; }

        public Guid ReportTypeId { get; set; }

        public string Name { get; set; }

        public byte[] Body { get; set; }

        public string Description { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Производит копирование шаблона отчета
        /// </summary>
        public ReportTemplateDto Clone()
        {
            // Body is a byte array assigned by reference, so the clone and the original share one
            // array and a change to its bytes shows in both.
            var cloned = new ReportTemplateDto
            {
                Name = Name,
                Description = Description,
                Body = Body,
                ReportTemplateId = ReportTemplateId,
                ReportTypeId = ReportTypeId
            };
            
            return cloned;
        }

        #endregion
    }
}
