/*
 * Pairs a report template id with its scope ids. The constructor stores the collection reference
 * as passed, and the class is sealed.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Reports;

namespace Scout.Plugins.Core.Reports
{
	public sealed class ReportTemplateScopes
	{
		public int TemplateId { get; private set; }
		public IReadOnlyCollection<int> ScopeIds { get; private set; }

		public ReportTemplateScopes(int templateId, IReadOnlyCollection<int> scopeIds)
		{
			TemplateId = templateId;
			ScopeIds = scopeIds;
		}
	}
}
