/*
 * Wraps an array of report templates that starts empty, so ReportTemplates is not null unless a
 * caller sets it to null.
 */
namespace Scout.Plugins.Core.Reports.Templates
{
    public class ReportTemplateDtoCollection
    {
        #region Public properties

        public ReportTemplateDto[] ReportTemplates { get; set; }

        #endregion

        #region Constructors and destructor

        public ReportTemplateDtoCollection()
        {
            ReportTemplates = new ReportTemplateDto[0];
        }

        #endregion
    }
}
