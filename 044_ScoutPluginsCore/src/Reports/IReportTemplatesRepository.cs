/*
 * Repository contract for report templates. It looks templates up by type guid, id, ids, guids,
 * scope or position, returns render and custom templates, and creates, updates, deletes or assigns
 * templates to scopes. Requests and results use the shared ObjectOperations wrappers instead of
 * raw ids.
 */
namespace Scout.Plugins.Core.Reports
{
	public interface IReportTemplatesRepository : Scout.Infrastructure.Repositories.IRepository
	{
		Scout.Plugins.Core.Reports.DataSourceReports.ReportRenderTemplate GetRenderTemplate(Scout.Plugins.Core.ObjectOperations.ObjectGuidRequest reportTypeId);

		Scout.Plugins.Core.ObjectOperations.ObjectIdsResponse GetScopeIdsByReportTemplateId(Scout.Plugins.Core.ObjectOperations.ObjectIdRequest reportTemplateId);

		/// <summary>
		/// GetReportTemplates has three overloads: no arguments, int ids, or guids.
		/// GetAllReportTemplates is a separate parameterless method.
		/// </summary>
		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetReportTemplates();

		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetAllReportTemplates();

		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetReportTemplates(Scout.Plugins.Core.ObjectOperations.ObjectIdsRequest request);

		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetReportTemplatesForScope(Scout.Plugins.Core.ObjectOperations.ObjectIdRequest request);

		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetReportTemplatesForPosition(Scout.Plugins.Core.ObjectOperations.ObjectIdRequest request);

		Scout.Plugins.Core.Reports.Templates.ReportTemplateDtoCollection GetReportTemplates(Scout.Plugins.Core.ObjectOperations.ObjectGuidsRequest request);

		Scout.Plugins.Core.Reports.DataSourceReports.ReportRenderTemplate GetCustomReportTemplate(Scout.Plugins.Core.ObjectOperations.ObjectGuidRequest reportTypeId);

		/// <summary>
		/// Create returns the new id, while update, delete and scope assignment return only an
		/// operation result.
		/// </summary>
		Scout.Plugins.Core.ObjectOperations.ObjectIdResponse CreateReportTemplate(Scout.Plugins.Core.Reports.Templates.ReportTemplateDto request);

		Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse UpdateReportTemplate(Scout.Plugins.Core.Reports.Templates.ReportTemplateDto request);

		Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse DeleteReportTemplate(Scout.Plugins.Core.ObjectOperations.ObjectIdRequest request);

		Scout.Plugins.Core.ObjectOperations.ObjectOperationResponse AssignReportTemplateScopes(Scout.Plugins.Core.Scopes.ObjectScopesAssignment request);
	}
}
