/*
 * Links a report template, by ReportTemplateId, to a scope, by ScopeId, under its own Id.
 */
namespace Scout.Plugins.Core.Reports.Templates
{
    public class ReportTemplateScopeDto
    {
        #region Constructors and destructor

        public ReportTemplateScopeDto()
        {
        }

        #endregion

        #region Public properties

        public int Id { get; set; }

        public int ReportTemplateId { get; set; }
        
        public int ScopeId { get; set; }

        #endregion
    }
}
